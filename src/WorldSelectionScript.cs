/*
 * Runs the world map. At start it hides worlds and paths past the farthest one reached, labels
 * buttons with star counts, and places the camera and character group on the current world. Touch
 * is sampled in Update and acted on in FixedUpdate: a drag pans the camera, and on release a long
 * enough swipe toward a connecting path moves camera and characters along its waypoints and steps
 * GameState's world number. Coroutines also play the new-world reveal and the game-complete
 * sequence. These and path moves block button raycasts while running, and the panningCamera flag
 * shuts out touch during path moves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Assets.Scripts.Gameplay;

public class WorldSelectionScript : MonoBehaviour
{

    public Camera mainCamera;

    private bool touchStarted;

    // Movement
    [Header("Movement")]
    public float timeBetweenWaypoint;
    public float slowPanTime;
    public float fastPanTime;
    public float swipeResetTime;
    public float initialPanDelay;
    /// <summary>
    /// Overwritten in Start with Screen.width * minSwipePercent, so whatever the inspector holds is
    /// replaced.
    /// </summary>
    public float minSwipeDist;
    public float minSwipePercent;
    /// <summary>
    /// Maximum angle in degrees between a swipe and a path's direction for that swipe to count as
    /// heading along it.
    /// </summary>
    public float thresholdAngle;


    // Button info
    public List<GameObject> buttons;

    // Path info
    public List<GameObject> paths;

    // Camera Waypoints
    public List<GameObject> cameraWaypoints;

    // Number of starts for each world
    public List<GameObject> numStars;

    // Individual world waypoints
    public List<Transform> worldOneToTwoWayPoints;
    public List<Transform> worldTwoToThreeWayPoints;
    public List<Transform> worldThreeToFourWayPoints;
    public List<Transform> worldFourToFiveWayPoints;
    public List<Transform> worldFiveToSixWayPoints;
    public List<Transform> worldSixToSevenWayPoints;
    public List<Transform> worldSevenToEightWayPoints;
    public List<Transform> worldEightToNineWayPoints;

    // Main list of world waypoints
    private List<Transform>[] worldWaypoints;

    //All Dudes
    public GameObject dudes;

    // button container
    public GameObject buttonContainer;

	// animator to grow cam circle
	public Animator butAnimator;

    [Header("Animation Curves")]
    public AnimationCurve movementBetweenWaypointsCurve;
    public AnimationCurve swipeResetCurve;

    


    // for the mask
    [Header("")]
    public UnityEngine.GameObject maskHole;
    public Animator maskAnimator;


    //dude above the button
    public GameObject aboveDudes;


    // Swiping logic
    private Vector2 startPos;
    private Vector2 endPos;

    // For inputWrapper, may be our of date
    private bool newTouchBegan;
    /// <summary>
    /// currentPhase and the flag above are written every frame in Update and read in FixedUpdate;
    /// the flag latches Began so a touch start is not lost when a frame runs no physics step.
    /// </summary>
    private TouchPhase currentPhase;
    /// <summary>
    /// Null when the input wrapper reports no position; FixedUpdate drops a touch start that has
    /// none.
    /// </summary>
    private Vector3? inputPosition;

    /// <summary>
    /// Whether the most recent drag was long enough; a button release after such a drag is ignored,
    /// so swiping across a button does not select it.
    /// </summary>
    private bool _goodSwipe;
    
    private InputWrapper inputWr;

    // Cam positions
    private Vector3 initialCamPos;
    private Transform camTransform;

    // Misc
    private bool panningCamera;
    


    //real dev setup input
    public InputField worldInput;
    public InputField levelInput;

    public Animator MainCamAnimator;
    public Animator WorldCompleteAnimator;
    public GameObject WorldCompleteContainer;

    public AnimationClip CamZoomAnimationClip;
    public AnimationClip TriangleBeamAnimationClip;
    public AnimationClip CamShakeAnimationClip;
    public AnimationClip TriangleFinalBeamAnimationClip;

    
    


    public void OnEnable()
    {
        
    }

    public void OnDisable()
    {
        
    }

    void Start()
    {
        // The array built below maps index k to the path from world k + 1 to world k + 2, which is
        // why forward moves index it with world number minus 1 and backward moves with minus 2; it
        // must exist before SetUpWorld, which can start the reveal that reads it.
        EventManager.RaiseEvent(EventManager.Events.worldSelectionStart);

        //incredible workaround
        worldWaypoints = new List<Transform>[] {
            worldOneToTwoWayPoints,
            worldTwoToThreeWayPoints,
            worldThreeToFourWayPoints,
            worldFourToFiveWayPoints,
            worldFiveToSixWayPoints,
            worldSixToSevenWayPoints,
            worldSevenToEightWayPoints,
            worldEightToNineWayPoints,
        };

        panningCamera = false;
        camTransform = Camera.main.transform;
        inputWr = new InputWrapper();
        touchStarted = false;
        // Scales the swipe threshold with the screen: a width of 1080 and minSwipePercent 0.1 give
        // 108.
        minSwipeDist = Screen.width * minSwipePercent;

        // Checking to see if we are doing the new world animation
        
        SetUpWorld();

    }


    /// <summary>
    /// Stats are reinitialized first because the star counts, farthest world and final-animation
    /// flag read below all come from StatsManager.
    /// </summary>
    private void SetUpWorld()
    {
        StatsManager.StatMan.reInitializeSingleton();
        
        maskHole.SetActive(true);
        maskAnimator.SetBool("ExpandMask", true);


        // Show the number of stars for each world on top of the button

        for (int i = 0; i < buttons.Count; i++)
        {
            // Each button needs StarContainer children named txt_numStars_shadow and txt_numStars;
            // button i belongs to world i + 1.
            Text starsTextShadow = buttons[i].transform.Find("StarContainer/txt_numStars_shadow").GetComponent<Text>();
            Text starsText = buttons[i].transform.Find("StarContainer/txt_numStars").GetComponent<Text>();

            int worldStars = StatsManager.StatMan.GetNumberOfStars(i + 1);

            starsTextShadow.text = worldStars.ToString() + "/48";
            starsText.text = worldStars.ToString() + "/48";
        }


        int currentWorld = GameState.GS.WorldNumber;
        // hardcoding world 1
        if (currentWorld == 0)
        {
            currentWorld = 1;    
        }

        // world 4 needs a dude above the button since it is below the 5 button
        if (currentWorld == 4)
        {
            aboveDudes.SetActive(false);
        }
        

        // Arriving to reveal a new world: buttons stop catching input until the reveal ends
        // (MoveThroughCamWaypoints turns it back on), only worlds up to the current one stay
        // visible, and camera and characters start on the previous world's button, so this path
        // needs a world number of at least 2.
        if (GameState.GS.currentGameState == GameState.GameStates.worldAnimation)
        {
            buttonContainer.GetComponent<CanvasGroup>().blocksRaycasts = false;

            hideObjects(currentWorld);

            moveCam(currentWorld - 1);
				moveDudes(currentWorld - 1);
            StartCoroutine(SetupNewWorldAnimation(initialPanDelay));
            StatsManager.StatMan.allSavedStats.farthestState = GameState.GameStates.worldSelection;
        } 
        else
        {
            // Otherwise everything up to the farthest world reached stays visible and the view
            // starts on the current world's button.
            int farthestWorld = StatsManager.StatMan.GetFarthestWorld();

            hideObjects(farthestWorld);

            moveCam(currentWorld);
            moveDudes(currentWorld);
        }


        // Started after the layout above, so the board is already arranged when the game-complete
        // sequence begins.
        if (StatsManager.StatMan.allSavedStats.worldMapFinalAnimation)
        {
            StartCoroutine(RunGameCompleteAnimation());
        }
    }


    /// <summary>
    /// Drives four animator stages in turn, each wait equal to the matching clip's length, so each
    /// bool is set as the previous clip ends; clips of 2, 1.5, 0.5 and 1 s call ExitWorldSelection
    /// 5 s after the start. Button raycasts are not turned back on here, since the sequence ends by
    /// leaving the screen.
    /// </summary>
    private IEnumerator RunGameCompleteAnimation()
    {
        float camZoomDelay = CamZoomAnimationClip.length;
        float triangleBeamDelay = TriangleBeamAnimationClip.length;
        float camShakeDelay = CamShakeAnimationClip.length;
        float finalBeamDelay = TriangleFinalBeamAnimationClip.length;

        buttonContainer.GetComponent<CanvasGroup>().blocksRaycasts = false;

        MainCamAnimator.enabled = true;
        MainCamAnimator.SetBool("worldComplete", true);

        yield return new WaitForSeconds(camZoomDelay);

        WorldCompleteContainer.SetActive(true);
        WorldCompleteAnimator.SetBool("beginAnimation", true);
        
        yield return new WaitForSeconds(triangleBeamDelay);

        MainCamAnimator.SetBool("shake", true);
        yield return new WaitForSeconds(camShakeDelay);

        WorldCompleteAnimator.SetBool("finalBeam", true);
        yield return new WaitForSeconds(finalBeamDelay);

        GameController.GC.ExitWorldSelection();

    }

    /// <summary>
    /// Keeps the first currentWorld buttons and the first currentWorld - 1 paths active,
    /// deactivating the rest from the end; with 9 buttons, 8 paths and currentWorld 3, buttons 4 to
    /// 9 and paths 3 to 8 are hidden, leaving the two paths that join worlds 1, 2 and 3.
    /// </summary>
    private void hideObjects(int currentWorld)
    {
        
        
        for (int i = 0; i < buttons.Count - currentWorld; i++)
        {
            buttons[buttons.Count - i - 1].SetActive(false);
        }

        for (int i = 0; i < paths.Count - (currentWorld - 1); i++)
        {
            paths[paths.Count - i - 1].SetActive(false);
        }

    }

    // Pressing or clicking on a button
    public void HandleWorldSelectionClick(Button button)
    {
        // Hides the button's child named Button while pressed; the release handler shows it again.
        GameObject buttonSprite = button.transform.Find("Button").gameObject;

        buttonSprite.SetActive(false);
    }


    // releasing the button
    public void HandleWorldSelectionUnclick(Button button)
    {
        GameObject buttonSprite = button.transform.Find("Button").gameObject;
        buttonSprite.SetActive(true);

        if (_goodSwipe) {
            return;
        }

        // The button's GameObject name must be the world number written as digits, or int.Parse
        // throws.
        GameState.GS.WorldNumber = int.Parse(button.name);
        maskAnimator.SetBool("CollapseMask", true);

    }

    // IMPORTANT NOTE: we animate the NEXT world
    private IEnumerator SetupNewWorldAnimation(float delay)
    {
        // The reveal targets the farthest world reached, which must be 2 or more: its incoming
        // path is the entry at farthest - 2 in both worldWaypoints and paths, and each child of
        // that path object is a stripe, hidden now and shown one by one later.
        int nextWorld = StatsManager.StatMan.GetFarthestWorld();

        GameObject button1 = buttons[nextWorld - 2];
        GameObject button2 = buttons[nextWorld - 1];
        List<Transform> waypointList = worldWaypoints[nextWorld - 2];
        List<GameObject> pathList = new List<GameObject>();

        foreach (Transform trans in paths[nextWorld - 2].transform)
        {
            pathList.Add(trans.gameObject);
            trans.gameObject.SetActive(false);
        }
        
        // Stripes are hidden before this wait, so they stay hidden through the initial delay.
        yield return new WaitForSeconds(delay);


        ShowNewWorld(pathList, waypointList);
    }

    /// <summary>
    /// Paces stripes and camera from one path length at a fixed 200 units per second: a 600-unit
    /// path gives totalTime 3 s, and with 4 stripes each appears 3 / (4 + 2) = 0.5 s after the
    /// previous one, the last at 1.5 s, before the camera arrives; both coroutines run at the same
    /// time.
    /// </summary>
    public void ShowNewWorld(List<GameObject> pathList, List<Transform> waypointList)
    {
        // used for time calculation
        float totalDist = 0;
        for (int i = 0; i < waypointList.Count - 1; i++)
        {
            totalDist += Vector2.Distance(waypointList[i].position, waypointList[i + 1].position);
        }

        float stripeCount = pathList.Count;

        float pathMoveSpeed = 200;

        float totalTime = totalDist / pathMoveSpeed;

        float delay = totalTime / (stripeCount + 2);


        StartCoroutine(ShowPathStripes(pathList, 0, delay));
        StartCoroutine(MoveThroughCamWaypoints(waypointList, totalDist, totalTime));
    }
 
    /// <summary>
    /// Gives each segment a share of totalTime equal to its share of totalDist, so speed stays
    /// constant across segments; each linear move is started and then waited out for the same time
    /// before the next begins, and buttons accept input again only after the last wait.
    /// </summary>
    private IEnumerator MoveThroughCamWaypoints(List<Transform> waypoints, float totalDist, float totalTime)
    {
        for (int i = 0; i < waypoints.Count - 1; i++)
        {
            float dist = Vector2.Distance(waypoints[i].position, waypoints[i + 1].position);
            float waitTime = (dist / totalDist) * totalTime;
            StartCoroutine(MoveCameraAndDudeLinear(waypoints[i].position, waypoints[i + 1].position, waitTime));
            
            
            yield return new WaitForSeconds(waitTime);
        }

        buttonContainer.GetComponent<CanvasGroup>().blocksRaycasts = true;
    }

    
    /// <summary>
    /// Shows one stripe per delay, starting at index i; the first appears immediately.
    /// </summary>
    private IEnumerator ShowPathStripes(List<GameObject> pathList, int i, float delay)
    {
        while (i < pathList.Count)
        {
            pathList[i].SetActive(true);
            i += 1;
            yield return new WaitForSeconds(delay);
        }
    }



    public void MoveToNextWorld()
    {
        int currentWorld = GameState.GS.WorldNumber;

		// Raised before the bounds check, so it fires even when already at the farthest world.
		EventManager.RaiseEvent(EventManager.Events.SwipeToNextWorld);
        // should never go over
        if (currentWorld < StatsManager.StatMan.GetFarthestWorld())
        {
            // The time budget scales with the path's waypoint count;
            // MoveCameraAndDudeAlongWayPoints decides how it is split.
            float time = timeBetweenWaypoint * (worldWaypoints[currentWorld - 1].Count);

            
            StartCoroutine(MoveCameraAndDudeAlongWayPoints(worldWaypoints[currentWorld - 1], time, movementBetweenWaypointsCurve));

            // Incremented at once rather than when the move ends, so the coroutine's world-4 check
            // at its end sees the destination world.
            GameState.GS.WorldNumber += 1;
        }
    }

    public void MoveToPreviousWorld()
    {
        int currentWorld = GameState.GS.WorldNumber;

		// Raises the same SwipeToNextWorld event as a forward move.
		EventManager.RaiseEvent(EventManager.Events.SwipeToNextWorld);
        if (currentWorld != 1)
        {

            // The path entering the current world is copied before reversing, so the inspector
            // list used by forward moves keeps its order.
            List<Transform> waypointsReversed = new List<Transform>();
            waypointsReversed.AddRange(worldWaypoints[currentWorld - 2]);

            waypointsReversed.Reverse();

            StartCoroutine(MoveCameraAndDudeAlongWayPoints(waypointsReversed, timeBetweenWaypoint * waypointsReversed.Count,
                                                           movementBetweenWaypointsCurve));
            
            GameState.GS.WorldNumber -= 1;
        }
    }
    
    /// <summary>
    /// Takes a world number, not an index: world n uses buttons[n - 1]; the camera keeps its own z.
    /// </summary>
    private void moveCam(int currentWorld)
    {
        GameObject worldButton = buttons[currentWorld - 1];
        mainCamera.transform.position = new Vector3(worldButton.transform.position.x, worldButton.transform.position.y, mainCamera.transform.position.z);
    }

	private void moveDudes(int currentWorld)
	{
		// Unlike moveCam, this copies the button's z as well.
		GameObject worldButton = buttons [currentWorld - 1];
		dudes.transform.position = new Vector3 (worldButton.transform.position.x, worldButton.transform.position.y, worldButton.transform.position.z);

	}
    
    // Linear movement between two waypoints 
    private IEnumerator MoveCameraAndDudeLinear(Vector2 start, Vector2 finish, float t)
    {
        // Each frame the position is start plus the full offset scaled by elapsed / t, so with t =
        // 2 s and 0.5 s elapsed both sit a quarter of the way; the loop can step past t on its
        // last frame, so both are then set exactly to finish.
        float elapsedTime = 0;

        while (elapsedTime < t)
        {
            elapsedTime += Time.deltaTime;

            float currentX = (( finish.x - start.x ) * elapsedTime) / t ;
            float currentY = ((finish.y - start.y) * elapsedTime) / t;

            mainCamera.transform.position = new Vector3(start.x + currentX,
                                                start.y + currentY,
                                                mainCamera.transform.position.z);

            dudes.transform.position = new Vector3(start.x + currentX,
                                                   start.y + currentY,
                                                   dudes.transform.position.z);

            yield return null;
        }

        // Sets the camera to the final position
        mainCamera.transform.position = new Vector3(finish.x,
                                                    finish.y,
                                                    mainCamera.transform.position.z);

        dudes.transform.position = new Vector3(finish.x,
                                               finish.y,
                                               dudes.transform.position.z);
        panningCamera = false;


    }
    
    /// <summary>
    /// Expects camera and characters already at waypoints[0]. segmentTime is totalTime / Count, but
    /// only Count - 1 segments run, each awaited before the next; callers pass timeBetweenWaypoint
    /// * Count, so 5 waypoints at 0.4 s give four 0.4 s segments, 1.6 s in all.
    /// </summary>
    private IEnumerator MoveCameraAndDudeAlongWayPoints(List<Transform> waypoints, float totalTime, AnimationCurve curve)
    {
        aboveDudes.SetActive(true);
        // While set, FixedUpdate ignores touch, so a drag cannot fight the move.
        panningCamera = true;

        CanvasGroup CG = buttonContainer.GetComponent<CanvasGroup>();
        CG.blocksRaycasts = false;

        // Move at constant speed
        // starting at the first non start waypoint
        float segmentTime = totalTime / waypoints.Count;

        for (int i = 1; i < waypoints.Count; i++)
        {
            Transform target = waypoints[i];
            yield return StartCoroutine(MoveCameraAndDudeToPosition(target.position, segmentTime, curve));
        }

        panningCamera = false;
        CG.blocksRaycasts = true;

        // Hides the character group above the buttons again for world 4, matching SetUpWorld.
        if (GameState.GS.WorldNumber == 4)
        {
            aboveDudes.SetActive(false);
        }

    }
    
    
    // Camera in the middle, initial speed with ease out
    private IEnumerator MoveCameraAndDudeToPosition(Vector3 targetPosition, float dampTime, AnimationCurve curve)
    {
        // Camera and characters move over the same duration; only the character move is awaited,
        // and both end together.
        StartCoroutine(MoveObject(Camera.main.transform, targetPosition, dampTime, curve));
        yield return StartCoroutine(MoveObject(dudes.transform, targetPosition, dampTime, curve));
    }


    /// <summary>
    /// Moves toward finish in x and y, keeping the object's own z. The curve maps the elapsed
    /// fraction to a lerp fraction that Vector3.Lerp clamps to 0–1, so a curve reading 0.5 at s =
    /// 0.25 puts the object halfway after a quarter of the duration. A zero duration skips the
    /// loop.
    /// </summary>
    private IEnumerator MoveObject(Transform trans, Vector2 finish, float duration, AnimationCurve curve)
    {
        Vector3 target = new Vector3(finish.x, finish.y, trans.position.z);

        Vector3 startpos = trans.position;
        Vector3 start = new Vector3(startpos.x, trans.position.y, trans.position.z);

        float t = 0;

        while (t < duration)
        {
            float s = t / duration;
            float timeValue = curve.Evaluate(s);

            Vector3 newPosition = Vector3.Lerp(start, target, timeValue);

            trans.position = newPosition;

            t += Time.deltaTime;
            yield return null;
        }

        // The last loop frame samples the curve below 1, so the object is snapped to the exact
        // target.
        trans.position = target;

    }

    /// <summary>
    /// Measures the straight-line drag from start to current point, both from ScreenToWorldPoint,
    /// against minSwipeDist.
    /// </summary>
    private bool IsGoodSwipe()
    {
        bool good = false;
        int currentWorld = GameState.GS.WorldNumber;
        Vector2 distance = new Vector2(startPos.x - endPos.x, startPos.y - endPos.y);


        if (distance.magnitude > minSwipeDist)
        {
            good = true;
        }

        
        return good;
    }

    /// <summary>
    /// Does nothing while the game-complete sequence owns the screen.
    /// </summary>
    public void ExitToIntroMenu()
    {
        if (StatsManager.StatMan.allSavedStats.worldMapFinalAnimation)
        {
            return;
        }
        GameState.GS.currentGameState = GameState.GameStates.introMenu;
        maskAnimator.SetBool("CollapseMask", true);
    }

    // get the input at the end of the frame
    void Update()
    {
        // Runs every frame, while FixedUpdate may run zero or several times per frame, so the
        // phase and position are stored here for it to read.
        TouchPhase phase = inputWr.GetPhase();

        if (phase == TouchPhase.Began)
        {
            // Began is latched, since the stored phase is replaced next frame and FixedUpdate may
            // not run in between.
            newTouchBegan = true;
        }

        currentPhase = phase;
        inputPosition = inputWr.GetPosition(0);
        if (inputPosition == null)
        {
            currentPhase = TouchPhase.Canceled;
        }
    }

    // Swiping, etc.
    void FixedUpdate()
    {
        // No touch handling while a move along path waypoints runs or the final sequence plays.
        if (panningCamera)
        {
            return;
        }

        if (StatsManager.StatMan.allSavedStats.worldMapFinalAnimation)
        {
            return;
        }

        TouchPhase phase = currentPhase;


        // Phase did begin
        if (phase == TouchPhase.Began || newTouchBegan)
        {
            // The flag is cleared before the null check, so a start with no position is dropped
            // rather than retried.
            newTouchBegan = false;

            Vector2 inputPos;
            if (inputPosition == null)
            {
                return; 
            }
            else
            {
                inputPos = (Vector2) inputPosition;
            }

            // startPos, endPos and initialCamPos anchor this drag; later pan offsets and the
            // release test all measure from them.
            startPos = Camera.main.ScreenToWorldPoint(inputPos);

            endPos = startPos;
            touchStarted = true;

            initialCamPos = Camera.main.transform.position;
        }


        // phase is moved or stationary
        if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary)
        {
            if (!newTouchBegan)
            {
                Vector2 currPos = Camera.main.ScreenToWorldPoint((Vector2) inputPosition.GetValueOrDefault());

                Vector2 distFromStart = currPos - startPos;

                // The camera moves opposite the finger by half its world-space travel: a finger
                // moved 2 units right pans the camera 1 unit left, and the characters follow the
                // camera.
                Vector3 newCamPos = new Vector3(
                    initialCamPos.x - distFromStart.x / 2,
                    initialCamPos.y - distFromStart.y / 2,
                    initialCamPos.z);
                camTransform.position = newCamPos;

                dudes.transform.position = new Vector3(newCamPos.x,
                                                       newCamPos.y,
                                                       dudes.transform.position.z);

                touchStarted = true;
                endPos = currPos;

                // checking to see if this is a valid swipe
                _goodSwipe = IsGoodSwipe();
            }
        }


        if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
        {
            if (touchStarted)
            {
                int currentWorld = GameState.GS.WorldNumber;

                // Start minus end points against the finger's motion, the way the camera was
                // dragged; a finger moving left gives a vector pointing right.
                Vector2 distance = new Vector2(startPos.x - endPos.x, startPos.y - endPos.y);
                
                // if its 0 or negative then its a tap

                if (distance.magnitude > minSwipeDist)
                {
                    // track if we go somewhere
                    bool movedWorld = false;

                    // case where we need to go onto the next level
                    if (currentWorld < StatsManager.StatMan.GetFarthestWorld() &&
                        StatsManager.StatMan.GetFarthestWorld() < 10)
                    {
                        // Forward test uses the first segment of the path leaving the current
                        // world; with currentWorld below farthest and farthest below 10, the index
                        // stays at 7 or less.
                        Vector3 currNode = worldWaypoints[currentWorld - 1][0].position;
                        Vector3 nextNode = worldWaypoints[currentWorld - 1][1].position;
                        if (IsSwipeTowardsWaypoint(distance, currNode, nextNode, thresholdAngle))
                        {
                            movedWorld = true;
                            MoveToNextWorld();
                        }
                    }

                    // case where we need to go onto the previous level
                    if (!movedWorld && currentWorld != 1)
                    {
                        // Backward test uses the last segment of the path entering the current
                        // world, pointing from its final waypoint back to the one before, so that
                        // path needs at least two waypoints.
                        int listLength = worldWaypoints[currentWorld - 2].Count;
                        Vector3 currNode = worldWaypoints[currentWorld - 2][listLength - 1].position;
                        Vector3 prevNode = worldWaypoints[currentWorld - 2][listLength - 2].position;
                        
                        if (IsSwipeTowardsWaypoint(distance, currNode, prevNode, thresholdAngle))
                        {
                            movedWorld = true;
                            MoveToPreviousWorld();
                        }
                    }

                    // case where we need to reset
                    if (!movedWorld)
                    {
                        // No path matched the swipe direction, so camera and characters ease back
                        // to where the drag started.
                        StartCoroutine(MoveCameraAndDudeToPosition(initialCamPos, swipeResetTime, swipeResetCurve));
                    }
                }
                else
                {
                    // Too short to count as a swipe, so the view eases back the same way.
                    StartCoroutine(MoveCameraAndDudeToPosition(initialCamPos, swipeResetTime, swipeResetCurve));
                }
                // if distance = 0, then its a tap
            }
            // Cleared on every end or cancel, so a later release without a new start does nothing.
            touchStarted = false;
        }

    }


    // Angle of vector from current waypoint to the next waypoint compared with the swipe vector
    // if within a margin, then go to that world
    private bool IsSwipeTowardsWaypoint(Vector2 swipeVector, Vector3 currentWaypoint, Vector3 nextWaypoint, float minAngleBetween)
    {
        
        // Both points drop z here; Vector2.Angle gives an unsigned angle of 0 to 180 degrees, so
        // path direction (1, 0) and swipe (1, 1) give 45 and pass when thresholdAngle exceeds 45.
        Vector2 pathDirection = nextWaypoint - currentWaypoint;

        // area under, doesnt have to be normalized?
        float angle = Vector2.Angle(pathDirection, swipeVector);
        
        return Mathf.Abs(angle) < minAngleBetween;
    }

}
