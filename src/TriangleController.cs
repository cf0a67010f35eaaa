/*
 * Turns touch input into moves of triangles on a triangular grid. A touch picks the nearest
 * triangle and a drag asks the shared graph for a path. The triangle then rolls one step about a
 * connected corner, and on release it goes back into the graph and the win state is checked.
 * Single, mirror-paired, attached and merry-go triangles each get their own setup, pathing and
 * validity checks, and slide mode shifts attached groups sideways instead. Touches, rotations,
 * sticks, slides and warps go onto one undo stack, bracketed by touch markers so one undo reverts
 * a whole gesture.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Tools;
using Assets.Scripts.Gameplay.TriangleScripts;
using Assets.Scripts.Gameplay.TriangleScripts.Actions;

/// <summary>
/// Leans on shared singletons: GameplayController.GPC for mode flags and graph edits,
/// GameplayState.GPS.Graph for paths and neighbour counts, StatsManager.StatMan for speed and move
/// count, and EventManager for game-wide notifications. Unity drives it through Update once per
/// frame and through the coroutines started here.
/// </summary>
public class TriangleController : MonoBehaviour
{
    [Header("Linked GameObjects")]
    public AnimationManager animationManager;
    public WinManager winMngr;
    public Animator shakeAnimator;

    public GameObject stickyParentPrefab;
    public GameObject debuggingCircle;
    public UnityEngine.UI.Text touchPressureText;
    public LineRenderer touchPressureLineRenderer;
    public GameObject bkgrndSlideLineContainer;

    [Header("Movement Parameters")]
    public float touchThreshold;
    /// <summary>
    /// Seconds one 60-degree step takes. SetMovementSpeeds sets it to DEFAULT_TRIANGLE_MOVETIME
    /// divided by the square of the speed stat, so it is never edited in the Inspector.
    /// </summary>
    private float triangleMoveTime;
    public float stickingTrianglesDelay;
    public float winStateMovementDelay;
    public Vector2 touchedWorldPosition;
    /// <summary>
    /// True while a rotation or the post-stick pause runs. Update ignores new touch starts and ends
    /// while it is set, and HandleTouchMove and MoveTriangleOnPath refuse to begin another step.
    /// </summary>
    private bool triangleIsMoving;
    /// <summary>
    /// Set through setStickyTouch when two triangles' sticky sides meet. The next HandleTouchMove
    /// or HandleTouchEnd consumes it by joining the pair and then clears it.
    /// </summary>
    private bool touchingSticky;
    /// <summary>
    /// True when the contact reported to setStickyTouch involved a mirror triangle other than the
    /// one being dragged. HandleStickyTouching then joins the dragged triangle's partner instead of
    /// the dragged one.
    /// </summary>
    private bool stickyHitByOtherMirror;
    /// <summary>
    /// Once set by HandleLevelWon it stays true for this component's life. Update then keeps input
    /// disabled except on world 4, level 16.
    /// </summary>
    private bool levelWon;
    public Animator SlideModeSignAnimator;
    /// <summary>
    /// When set, the drag position is reflected through the camera position before pathing, so the
    /// triangle heads opposite the finger.
    /// </summary>
    public bool specialSoloPigLevel;

    // Input Settings (iOS force touch)
    private bool touchCompleted = true;
    [Header("iOS Force Touch")]
    public float maxPressure = 6.6f;
    public float maxLineWidth = 600.0f;
    public float pressureThreshold = 1f;
    public float pressureThresholdLow = 0.4f;

    /// <summary>
    /// Undo history. A TriangleTouchAction with isTouchBegan true opens each gesture, and the
    /// actions that follow are popped and undone back to that marker. HandleSwitchTo3d clears the
    /// stack.
    /// </summary>
    Stack<TriangleActionBase> previousActions = default(Stack<TriangleActionBase>);

    /// <summary>
    /// Triangle currently under the finger, or null between gestures. Setup methods can clear it to
    /// cancel a gesture. GetPathForAttachedTriangle can replace it with another member of the same
    /// group.
    /// </summary>
    private GameObject activeTriangle = null;
    /// <summary>
    /// Partner reported by setStickyTouch for the current contact. It is used only while
    /// touchingSticky is true.
    /// </summary>
    private GameObject otherStuckTriangle = null;
    /// <summary>
    /// Partner of a touched mirror triangle, filled in by SetupMirrorTriangle. HandleTouchBegin
    /// clears it at the start of each gesture.
    /// </summary>
    private GameObject otherMirrorTriangle = null;
    /// <summary>
    /// Attached groups rotate in this fraction of triangleMoveTime. With 0.85 and a move time of
    /// 0.5 s, a group step takes 0.425 s.
    /// </summary>
    public float attachedMoveTimeFactor = 0.85f;

    private InputWrapper inputWr = null;
    /// <summary>
    /// Screen position of the first touch this frame. It is null when the wrapper reports none, and
    /// Update then treats the phase as Canceled.
    /// </summary>
    private Vector3? inputPosition = null;

    /// <summary>
    /// Most recent path from the graph, as a stack of grid coordinates with the next step on top.
    /// It is rebuilt on every drag frame, and only its top step is consumed per rotation.
    /// </summary>
    private Stack<Vector2> currentPath = null;
    /// <summary>
    /// Grid cell the mirror triangle left on its last step. MoveMirrorTriangle uses it to refuse
    /// bouncing straight back without a deliberate drag.
    /// </summary>
    private Vector2 lastPosition;
    /// <summary>
    /// Drag distance accumulated since the last mirror step. It is compared against 5 before a step
    /// back to lastPosition is allowed.
    /// </summary>
    private float moveDeltaSinceLastMove = 0f;

    /// <summary>
    /// Looked up in Start by type and used for the echo animation when a step begins.
    /// animationManager, set in the Inspector, handles the 3D button and the triangle animator
    /// list.
    /// </summary>
    private AnimationManager animManager;

    /// <summary>
    /// _triangleSpeed and _winStateSpeed hold their defaults only until SetMovementSpeeds runs in
    /// Start.
    /// </summary>
    private float _triangleSpeed = 1;
    private float _winStateSpeed = 2.5f;
    /// <summary>
    /// Rotation in degrees below which a cancelled touch can still snap a triangle back while it
    /// leaves a win state. One full step is 60 degrees.
    /// </summary>
    private float _rotationSnapBack = 50;

    /// <summary>
    /// Input starts disabled and stays off until HandleTrianglesCreatedFinished turns it on after
    /// the level's triangles exist. This stops touches from reaching a half-built board.
    /// </summary>
    void Start()
    {
        inputWr = new InputWrapper();
        InputWrapper.DisableInput();
        previousActions = new Stack<TriangleActionBase>();

        SetMovementSpeeds(StatsManager.StatMan.TriangleSpeed);
        animManager = GameObject.FindObjectOfType<AnimationManager>();
    }

    /// <summary>
    /// Every handler subscribed here is removed in OnDisable, so a disabled controller receives no
    /// game events. Keep the two lists in step when adding one.
    /// </summary>
    public void OnEnable()
    {
        EventManager.OnTrianglesCreatedFinished += HandleTrianglesCreatedFinished;
        EventManager.OnSwitchTo3DStart += HandleSwitchTo3d;
        EventManager.OnLevelWon += HandleLevelWon;
        EventManager.OnTriangleWarpEnd += HandleTriangleWarpEnd;
        EventManager.OnTriangleSpeedUpdated += HandleTriangleSpeedUpdated;
        EventManager.OnStatsLoaded += HandleStatsLoaded;
    }

    public void OnDisable()
    {
        EventManager.OnTrianglesCreatedFinished -= HandleTrianglesCreatedFinished;
        EventManager.OnSwitchTo3DStart -= HandleSwitchTo3d;
        EventManager.OnLevelWon -= HandleLevelWon;
        EventManager.OnTriangleWarpEnd -= HandleTriangleWarpEnd;
        EventManager.OnTriangleSpeedUpdated -= HandleTriangleSpeedUpdated;
        EventManager.OnStatsLoaded -= HandleStatsLoaded;
    }

    /// <summary>
    /// Per-frame dispatch on the touch phase. Moved and Stationary drive HandleTouchMove. Ended and
    /// Canceled finish the gesture, and Began starts one. Ends and starts are ignored while
    /// triangleIsMoving is true, so they are delayed until the step in progress completes.
    /// </summary>
    void Update()
    {
        if (!InputWrapper.IsEnabled())
            return;
        // After a win, input is switched off on the next frame even if something re-enabled it.
        // Only world 4, level 16 is exempt, matching HandleLevelWon.
        if (levelWon && (GameState.GS.WorldNumber != 4 || GameState.GS.LevelNumber != 16))
        {
            InputWrapper.DisableInput();
            return;
        }

        TouchPhase touchPhase = inputWr.GetPhase();
        inputPosition = inputWr.GetPosition(0);
        // A missing touch position is folded into Canceled. The gesture then ends through the same
        // path as a lifted finger.
        if (inputPosition == null)
        {
            touchPhase = TouchPhase.Canceled;
        }

        // Both branches below reach HandleTouchMove, except that when ThreeDTouchCase is true the
        // move also needs iOS slide mode.
        if (touchPhase == TouchPhase.Moved || touchPhase == TouchPhase.Stationary)
        {
            if (activeTriangle == null || !InputWrapper.IsEnabled())
            {
                return;
            }
            if (ThreeDTouchCase())
            {
                if (GameplayController.GPC.iosSlideMode)
                    HandleTouchMove();

            }
            else
            {
                HandleTouchMove();
            }
        }
        else if ((touchPhase == TouchPhase.Ended || touchPhase == TouchPhase.Canceled) && !triangleIsMoving)
        {
            if (activeTriangle != null)
            {
                // Records the cell the triangle occupies as the touch ends, so a new mirror drag
                // does not immediately step back into it.
                lastPosition = GameGridUtils.ConvertWorldToGridCoord(activeTriangle.transform.position);
                HandleTouchEnd();
            }
        }
        else if (touchPhase == TouchPhase.Began && !triangleIsMoving)
        {
            // A Began without a matching end means the previous gesture never closed. Ending it
            // first keeps the undo markers paired before a new marker is pushed.
            if (!touchCompleted)
            {
                //If touch touch began, but no end we have a new touch, and don't want to recieve both.
                HandleTouchEnd();
            }

            Vector2 touchPosScreenSpace;
            if (inputPosition != null)
                touchPosScreenSpace = (Vector2)inputPosition;
            else
                return;
            // ScreenToWorldPoint returns a Vector3; the cast keeps only x and y. This local is
            // passed on to HandleTouchBegin and is separate from the touchedWorldPosition field.
            Vector2 touchedWorldPosition = (Vector2)Camera.main.ScreenToWorldPoint(touchPosScreenSpace);
            HandleTouchBegin(touchedWorldPosition);
        }
    }

    /// <summary>
    /// Determines what we should do based on what we touch and the state of the game
    /// </summary>
    /// <param name="touchPointWorld">Where the user's finger is on the screen. The TriangleController will convert from screen to world coordinates.</param>
    private void HandleTouchBegin(Vector2 touchPointWorld)
    {
        // Picks the triangle whose centre is closest to the touch within touchThreshold. Null
        // means nothing was hit, and the gesture does nothing further.
        activeTriangle = GetTriangleObject(new Vector3(touchPointWorld.x, touchPointWorld.y, 0));
        if (activeTriangle != null)
        {
            otherMirrorTriangle = null;
            // Slide mode applies only to attached groups. It draws the slide line and leaves the
            // group in the graph until HandleSlide moves it.
            if (GameplayController.GPC.slideMode && activeTriangle.CompareTag(Constants.TAG_ATTACHED_TRIANGLE))
            {
                SetupSlideTriangle(activeTriangle);
            }
            else if (activeTriangle.transform.CompareTag(Constants.TAG_ATTACHED_TRIANGLE))
            {
                SetupAttachedTriangle(activeTriangle, false);
            }
            else if (activeTriangle.transform.CompareTag(Constants.TAG_MIRROR_TRIANGLE))
            {
                SetupMirrorTriangle(activeTriangle, false);
            }
            else
            {
                // Touching a loose triangle while slide mode is on switches the game back to
                // rotate mode before the triangle is prepared.
                if (GameplayController.GPC.slideMode)
                {
                    EventManager.RaiseEvent(EventManager.Events.SwitchToRotate);
                }
                SetupSingleTriangle(activeTriangle);
            }

            // SetupSingleTriangle and SetupMirrorTriangle clear activeTriangle when the move is
            // rejected. In that case no marker is pushed and touchCompleted stays as it was.
            if (activeTriangle != null)
            {
                touchCompleted = false;
                animationManager.Disable3DButton();
                // Opening marker for this gesture. HandleTouchEnd pops it again if nothing was
                // recorded after it, and UndoMoveRoutine stops when it reaches it.
                previousActions.Push(new TriangleTouchAction(activeTriangle, true));
            }
        }
    }

    /// <summary>
    /// Runs every drag frame. It consumes any pending sticky contact first. Otherwise it slides the
    /// group in slide mode, or computes a path for the touched kind of triangle and starts a single
    /// step along it.
    /// </summary>
    private void HandleTouchMove()
    {
        if (triangleIsMoving || activeTriangle == null)
            return;

        // Joining takes priority over moving. The pair is stuck, the stale path is discarded and
        // the gesture is closed before any new movement.
        if (touchingSticky)
        {
            HandleStickyTouching(activeTriangle, otherStuckTriangle);
            touchingSticky = false;
            if (currentPath != null)
            {
                currentPath.Clear();
            }
            // The gesture is restarted only when neither triangle is on the fixed layer. After the
            // pause in ContinueMovementAfterStick the finger keeps dragging the new group. Against
            // a fixed triangle the gesture simply ends.
            if (activeTriangle.layer != LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER) && otherStuckTriangle.layer != LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER))
            {
                GameObject tempActive = activeTriangle;
                HandleTouchEnd(); //Have to call this to update the stack correctly

                // HandleTouchEnd records the join as a finished gesture, and the stat is lowered
                // by one so joining alone is not counted as a move.
                StatsManager.StatMan.ModifyMoveCount(-1); //When just combining, we don't want this to count as a move.
                StartCoroutine(ContinueMovementAfterStick(tempActive));
            }
            else
            {
                HandleTouchEnd();
            }
            return;
        }

        // In slide mode the drag position is handed to HandleSlide, which moves the whole group
        // horizontally instead of rolling it.
        if (GameplayController.GPC.slideMode)
        {
            touchedWorldPosition = Camera.main.ScreenToWorldPoint((Vector2)(inputPosition ?? default(Vector2)));
            HandleSlide(activeTriangle, touchedWorldPosition);
        }
        else
        {
            touchedWorldPosition = Camera.main.ScreenToWorldPoint((Vector2)(inputPosition ?? default(Vector2)));
            if (specialSoloPigLevel)
            {
                Vector3 camPos = Camera.main.transform.position;
                // Reflects the touch through the camera centre. With the camera at (0, 0) and a
                // touch at (3, 1), the target becomes (-3, -1).
                touchedWorldPosition = 2 * camPos - Camera.main.ScreenToWorldPoint((Vector2)(inputPosition ?? default(Vector2)));
            }
            // Merry-go triangles are pathed on a separate graph that holds only nearby obstacles;
            // see GetPathForMerryGoTriangle.
            if (activeTriangle.CompareTag(Constants.TAG_MERRY_GO))
            {
                currentPath = GetPathForMerryGoTriangle(activeTriangle, touchedWorldPosition);
            }
            else
            {
                if (activeTriangle.CompareTag(Constants.TAG_ATTACHED_TRIANGLE))
                {
                    // While the finger is over any triangle of the dragged group, nothing moves
                    // this frame. This stops the group from chasing a touch it already covers.
                    List<GameObject> attachedTrianglesForTouch = TriangleUtils.GetAllAttachedTriangles(activeTriangle);
                    for (int i = 0; i < attachedTrianglesForTouch.Count; i++)
                    {
                        GameObject tri = attachedTrianglesForTouch[i];
                        List<Transform> cornerTransList = new List<Transform>();
                        for (int c = 0; c < attachedTrianglesForTouch[i].transform.childCount; c++)
                        {
                            Transform corner = attachedTrianglesForTouch[i].transform.GetChild(c);
                            if (corner.gameObject.layer == LayerMask.NameToLayer(Constants.CORNER_LAYER))
                            {
                                GameObject cornerCopy = new GameObject(corner.gameObject.name);
                                Transform cornerTrans = cornerCopy.transform;
                                cornerTrans.position = corner.position;
                                cornerTrans.rotation = corner.rotation;
                                cornerTransList.Add(cornerTrans);
                            }
                        }
                        // Uses the first three corner-layer children as the triangle's vertices.
                        // Temporary copies hold their world positions and are destroyed right
                        // after the test.
                        Vector2 vertA = cornerTransList[0].position;
                        Vector2 vertB = cornerTransList[1].position;
                        Vector2 vertC = cornerTransList[2].position;

                        Vector2 touchPos = touchedWorldPosition;
                        // The point is inside, or on an edge, when it lies on the same side of
                        // each edge as the opposite vertex.
                        if (SameSide(touchPos, vertA, vertB, vertC) && SameSide(touchPos, vertB, vertA, vertC) && SameSide(touchPos, vertC, vertA, vertB))
                        {
                            UnityUtils.DestroyAllObjectsInList(cornerTransList);
                            return;
                        }

                        UnityUtils.DestroyAllObjectsInList(cornerTransList);
                    }
                }

                Vector2 activeTrianglesPos = GameGridUtils.ConvertWorldToGridCoord(activeTriangle.transform.position);
                int activeTrianglesNode = GameplayState.GPS.Graph.ConvertCoordToNode((int)activeTrianglesPos.x, (int)activeTrianglesPos.y);
                if (activeTriangle.transform.tag == Constants.TAG_ATTACHED_TRIANGLE)
                {
                    // Attached groups pick which member to pivot. This call may assign a different
                    // member of the group to activeTriangle.
                    currentPath = GetPathForAttachedTriangle(activeTriangle);
                }
                else if (activeTriangle.transform.CompareTag(Constants.TAG_MIRROR_TRIANGLE))
                {
                    // Returns null when the partner mirror cannot make the matching step, so the
                    // null check below skips the move.
                    currentPath = GetPathForMirrorTriangles(activeTriangle, touchedWorldPosition);
                }
                else
                {
                    currentPath = GetPathForTriangle(activeTriangle.transform.position, touchedWorldPosition);
                }
            }

            if (currentPath != null)
            {
                Animator anim = activeTriangle.GetComponent<Animator>();
                // Clears the win-state animation flag before the step, since the triangle may be
                // leaving a win cell. HandleTouchEnd sets it again if the final cell qualifies.
                anim.SetBool("enteredWinstate", false);
                // Mirror triangles move as a pair with their own corner matching, while every
                // other kind steps through MoveTriangleOnPath.
                if (activeTriangle.CompareTag(Constants.TAG_MIRROR_TRIANGLE))
                {
                    MoveMirrorTriangle(activeTriangle, currentPath);
                }
                else
                {
                    MoveTriangleOnPath(currentPath, activeTriangle);
                }
            }
        }
    }

    /// <summary>
    /// Closes a gesture. It joins any pending sticky pair and returns the triangles to the graph
    /// that setup removed them from. It then either drops the touch marker or records the gesture,
    /// and checks whether the released triangle or group now sits in a win cell.
    /// </summary>
    private void HandleTouchEnd()
    {
        if (activeTriangle == null)
            return;

        // In slide mode the iOS touch end is handled and the slide line drawn by
        // SetupSlideTriangle is removed.
        if (GameplayController.GPC.slideMode)
        {
            if (GameplayController.GPC.iosSlideMode)
            {
                ThreeDTouchCaseEnd();
            }
            GameplayController.GPC.DestroySlideLine();
        }

        // The sticky contact is handled before the triangles go back into the graph. A mirror's
        // partner is re-added first, because the join re-tags the mirrors, and the stale path is
        // cleared.
        if (touchingSticky)
        {
            if (activeTriangle.transform.CompareTag(Constants.TAG_MIRROR_TRIANGLE))
            {
                GameObject otherMirrorTri = GetOtherMirrorTriangle(activeTriangle);
                GameplayController.GPC.AddTriangleToGraph(otherMirrorTri.transform.position);
            }
            else if (otherStuckTriangle.CompareTag(Constants.TAG_MIRROR_TRIANGLE))
            {
                GameObject otherMirrorTri = GetOtherMirrorTriangle(otherStuckTriangle);
                GameplayController.GPC.AddTriangleToGraph(otherMirrorTri.transform.position);
            }
            HandleStickyTouching(activeTriangle, otherStuckTriangle);
            touchingSticky = false;
            if (currentPath != null)
            {
                currentPath.Clear();
            }
        }
        // Setup took these triangles out of the graph so they would not block their own paths.
        // Adding them back here makes their cells occupied again for the next gesture.
        if (activeTriangle.CompareTag(Constants.TAG_ATTACHED_TRIANGLE))
        {
            AddAttachedTrianglesToGraph(activeTriangle);
            if (otherMirrorTriangle != null)
            {
                GameplayController.GPC.AddTriangleToGraph(otherMirrorTriangle.transform.position);
            }
        }
        else if (activeTriangle.CompareTag(Constants.TAG_MIRROR_TRIANGLE))
        {
            GameplayController.GPC.AddTriangleToGraph(activeTriangle.transform.position);
            GameplayController.GPC.AddTriangleToGraph(otherMirrorTriangle.transform.position);
        }
        else
        {
            GameplayController.GPC.AddTriangleToGraph(activeTriangle.transform.position);
        }

        TriangleActionBase moveAction = previousActions.Count > 0 ? previousActions.Peek() : null;

        // When the top of the stack is still this gesture's touch-began marker, no move, stick or
        // slide was recorded, so the marker is removed and the gesture leaves no undo entry.
        if (moveAction is TriangleTouchAction && ((TriangleTouchAction)moveAction).isTouchBegan)
        {
            previousActions.Pop();
            if (activeTriangle != null)
            {
                Animator anim = activeTriangle.GetComponent<Animator>();
                anim.SetBool("touched", false);

                if (activeTriangle.CompareTag(Constants.TAG_MIRROR_TRIANGLE))
                {
                    GameObject otherTri = GetOtherMirrorTriangle(activeTriangle);
                    Animator otherTriAnim = otherTri.GetComponent<Animator>();
                    otherTriAnim.SetBool("touched", false);
                }
            }
        }
        else
        {
            // Only a loose move-bomb triangle gets an extra bomb action, stacked between the
            // recorded steps and the end marker.
            if (TriangleUtils.IsTriangleMoveBomb(activeTriangle) && !activeTriangle.CompareTag(Constants.TAG_ATTACHED_TRIANGLE))
            {
                previousActions.Push(new TriangleMoveBombAction(activeTriangle));
            }
            // Closing marker. UndoMoveRoutine pops it first and walks back to the matching
            // touch-began marker.
            previousActions.Push(new TriangleTouchAction(activeTriangle, false));
            var phase = inputWr.GetPhase();

            // The stack holds at least the marker just pushed, so TriangleMoved is raised for
            // every recorded gesture, and slide mode reverts to rotate.
            if (previousActions.Count > 0)
            {
                var triangleAction = previousActions.Peek();
                EventManager.RaiseEvent(EventManager.Events.TriangleMoved);
                if (GameplayController.GPC.slideMode)
                {
                    EventManager.RaiseEvent(EventManager.Events.SwitchToRotate);
                }
            }
            EventManager.RaiseEvent(EventManager.Events.TriangleMoveEnd, activeTriangle);
        }
        // The win test uses the grid cell of the released triangle. For an attached group it is
        // only a first filter, because every member is checked below.
        Vector2 activeTrianglesPosition = GameGridUtils.ConvertWorldToGridCoord(activeTriangle.transform.position);
        bool enteredWinState = GameplayController.GPC.CheckIfEnteredWinstate(activeTrianglesPosition);

        if (enteredWinState && (activeTriangle.CompareTag(Constants.TAG_ATTACHED_TRIANGLE) == false))
        {
            Animator anim = activeTriangle.GetComponent<Animator>();
            anim.SetBool("enteredWinstate", true);
            EventManager.RaiseEvent(EventManager.Events.TriangleEnteredWinState);
        }
        else if (enteredWinState && activeTriangle.CompareTag(Constants.TAG_ATTACHED_TRIANGLE))
        {
            // A group counts as entering the win state only when each member's cell passes
            // CheckIfEnteredWinstate. Unlike a single triangle, it gets no animation flag.
            List<GameObject> attachedTri = TriangleUtils.GetAllAttachedTriangles(activeTriangle);
            bool allAttachedTrisInWinState = true;
            for (int i = 0; i < attachedTri.Count; i++)
            {
                Vector2 position = GameGridUtils.ConvertWorldToGridCoord(attachedTri[i].transform.position);
                if (!GameplayController.GPC.CheckIfEnteredWinstate(position))
                {
                    allAttachedTrisInWinState = false;
                }
            }

            if (allAttachedTrisInWinState)
                EventManager.RaiseEvent(EventManager.Events.TriangleEnteredWinState);
        }

        // Releasing activeTriangle and marking the touch complete lets the next Began start
        // cleanly without HandleTouchEnd running twice.
        activeTriangle = null;
        touchCompleted = true;
    }

    private bool ThreeDTouchCase()
    {
        bool made3DTouch = false;
        return made3DTouch;
    }

    //Set the width fraction of the screenwidth (1 = all the way off the screen, 0.3 is what we want).
    private void SetSlideLineWidth(float lineWidth)
    {
        bkgrndSlideLineContainer.SetActive(true);
        Vector3 containerPos = bkgrndSlideLineContainer.transform.position;
        containerPos.x = Camera.main.transform.position.x;
        bkgrndSlideLineContainer.transform.position = containerPos;

        int childCount = bkgrndSlideLineContainer.transform.childCount;
        for (int childNum = 0; childNum < childCount; childNum++)
        {
            Transform child = bkgrndSlideLineContainer.transform.GetChild(childNum);
            LineRenderer lr = child.GetComponent<LineRenderer>();
            lr.SetPosition(0, new Vector2(-1 * lineWidth * Screen.width / 2f, 0));
            lr.SetPosition(1, new Vector2(lineWidth * Screen.width / 2f, 0));
        }
    }

    private bool ThreeDTouchCaseEnd()
    {
        bool made3DTouch = false;
        return made3DTouch;
    }

    private void HandleStatsLoaded()
    {
        SetMovementSpeeds(StatsManager.StatMan.TriangleSpeed);
    }


    /// <summary>
    /// Speed is squared for movement but inverted for leaving a win state. Speed 1 gives
    /// _triangleSpeed 1 and _winStateSpeed 3.5. Speed 2 gives 4 and 2.5, so steps take a quarter of
    /// DEFAULT_TRIANGLE_MOVETIME.
    /// </summary>
    private void SetMovementSpeeds(float updatedSpeed)
    {
        _triangleSpeed = (float)Math.Pow((double)updatedSpeed, 2);
        _winStateSpeed = 1f / updatedSpeed * 2f + 1.5f;

        triangleMoveTime = Constants.DEFAULT_TRIANGLE_MOVETIME / _triangleSpeed;
    }

    private void HandleTriangleSpeedUpdated(float slidervalue)
    {
        SetMovementSpeeds(slidervalue);
    }

    /// <summary>
    /// Raised once the level's triangles exist. It announces slide availability unless the level is
    /// already won, then opens input for the first time.
    /// </summary>
    private void HandleTrianglesCreatedFinished()
    {
        if (GameplayController.GPC.CanSlide())
        {
            if (!levelWon)
                EventManager.RaiseEvent(EventManager.Events.CanSlide);
        }
        InputWrapper.EnableInput();
    }

    private void DrawTrianglePath(Stack<Vector2> currentPath)
    {
        if (currentPath == null || currentPath.Count == 0 || activeTriangle == null)
        {
            return;
        }
        Stack<Vector2> path = new Stack<Vector2>(currentPath.Reverse());

        Vector2 trianglePosition = activeTriangle.transform.position;
        Vector2 next = path.Pop();
        Debug.DrawLine(trianglePosition, GameGridUtils.ConvertGridCoordToWorld(next.x, next.y), Color.green, 3);
        string output = "Tri Start: " + GameGridUtils.ConvertWorldToGridCoord(trianglePosition).ToString() + ", Path: " + next.ToString();
        while (path.Count > 0)
        {
            Vector2 step = path.Pop();
            output += ", " + step.ToString();
            Debug.DrawLine(GameGridUtils.ConvertGridCoordToWorld(next.x, next.y),
                GameGridUtils.ConvertGridCoordToWorld(step.x, step.y),
                Color.green, 3);
            next = step;
        }
        print(output);
    }

    /// <summary>
    /// Pauses for stickingTrianglesDelay with triangleIsMoving set, so Update ignores touches
    /// meanwhile. Afterwards it resumes dragging the new group if a finger is still down; otherwise
    /// it only reports the move.
    /// </summary>
    IEnumerator ContinueMovementAfterStick(GameObject tempActive)
    {
        triangleIsMoving = true;
        yield return new WaitForSeconds(stickingTrianglesDelay);
        triangleIsMoving = false;
        if (inputWr.HasInput())
        {
            activeTriangle = tempActive;
            // Re-runs the group setup, which takes the group out of the graph again. If the new
            // group cannot move, the gesture is closed immediately.
            if (SetupAttachedTriangle(tempActive, false))
            {
                touchCompleted = false;
                HandleTouchMove();
            }
            else
            {
                HandleTouchEnd();
            }
        }
        else
        {
            EventManager.RaiseEvent(EventManager.Events.TriangleMoved);
        }
    }

    /// <summary>
    /// Compares the z components of two cross products. With a = (0, 0), b = (1, 0), p1 = (0, 1)
    /// and p2 = (0, -1), the z values are 1 and -1 and the dot product is -1, so the points are on
    /// opposite sides. Zero counts as the same side, so points on the line pass.
    /// </summary>
    bool SameSide(Vector3 p1, Vector3 p2, Vector3 a, Vector3 b)
    {
        Vector3 cp1 = Vector3.Cross(b - a, p1 - a);
        Vector3 cp2 = Vector3.Cross(b - a, p2 - a);
        if (Vector3.Dot(cp1, cp2) >= 0) return true;
        else return false;
    }

    /// <summary>
    /// Undo history is dropped when the view switches to 3D, so no earlier move can be reverted
    /// afterwards.
    /// </summary>
    private void HandleSwitchTo3d()
    {
        previousActions.Clear();
    }

    /// <summary>
    /// World 4, level 16 keeps input enabled after a win. Every other level disables it here and
    /// again in Update.
    /// </summary>
    private void HandleLevelWon()
    {
        levelWon = true;
        if (GameState.GS.WorldNumber == 4 && GameState.GS.LevelNumber == 16)
        {
            InputWrapper.EnableInput();
            return;
        }
        InputWrapper.DisableInput();
    }

    /// <summary>
    /// Records the join on the undo stack and joins the triangles under a new sticky parent. A
    /// mirror involved in the join is re-tagged: the mirror that sticks becomes attached and its
    /// partner becomes a normal triangle, so the pair stops moving together.
    /// </summary>
    private void HandleStickyTouching(GameObject activeTri, GameObject otherTri)
    {
        // The test reads the activeTriangle field, not the parameter. When setStickyTouch calls
        // this with no active triangle, the triangles are still joined but no undo action is
        // recorded.
        if (activeTriangle != null)
        {
            if (!(activeTri.CompareTag(Constants.TAG_MIRROR_TRIANGLE)) && !(otherTri.CompareTag(Constants.TAG_MIRROR_TRIANGLE)))
            {
                previousActions.Push(new TriangleStickAction(activeTri, otherTri));
            }
            else if (activeTri.CompareTag(Constants.TAG_MIRROR_TRIANGLE))
            {
                GameObject otherTempMirror = GetOtherMirrorTriangle(activeTri);
                // When the contact came from the partner mirror, the partner is the one that joins
                // and is tagged attached, and the dragged mirror becomes normal.
                if (stickyHitByOtherMirror)
                {
                    previousActions.Push(new TriangleMirrorStickAction(otherTempMirror, otherTri, activeTri));
                    activeTri.tag = Constants.TAG_NORMAL_TRIANGLE;
                    otherTempMirror.tag = Constants.TAG_ATTACHED_TRIANGLE;
                }
                else
                {
                    previousActions.Push(new TriangleMirrorStickAction(activeTri, otherTri, otherTempMirror));
                    activeTri.tag = Constants.TAG_ATTACHED_TRIANGLE;
                    otherTempMirror.tag = Constants.TAG_NORMAL_TRIANGLE;
                }
            }
            else
            {
                // The stationary triangle was the mirror, so it becomes attached and its partner
                // normal, and the action lists the stationary mirror first.
                GameObject otherTempMirror = GetOtherMirrorTriangle(otherTri);
                previousActions.Push(new TriangleMirrorStickAction(otherTri, activeTri, otherTempMirror));
                otherTri.tag = Constants.TAG_ATTACHED_TRIANGLE;
                otherTempMirror.tag = Constants.TAG_NORMAL_TRIANGLE;
            }
        }
        Animator anim = activeTri.GetComponent<Animator>();
        anim.SetBool("touched", false);
        // Picks the same triangle HandleStickyTouching tagged as attached when the contact came
        // from the partner mirror, so the group is built around it.
        if (stickyHitByOtherMirror)
        {
            StickTrianglesTogether(otherMirrorTriangle, otherTri);
        }
        else
        {
            StickTrianglesTogether(activeTri, otherTri);
        }
        EventManager.RaiseEvent(EventManager.Events.TriangleStickEnd);
    }

    /// <summary>
    /// Warps finish elsewhere; recording them here lets an undo walk back across a warp inside the
    /// same gesture.
    /// </summary>
    void HandleTriangleWarpEnd(GameObject eventObject)
    {
        previousActions.Push(new TriangleWarpAction(eventObject));
    }

    /// <summary>
    /// Moves an attached group sideways so that the sprite column nearest the finger sits under it.
    /// Groups holding a merry-go are not moved. The group leaves the graph during the shift and is
    /// re-added at its new place.
    /// </summary>
    void HandleSlide(GameObject attachedTriangle, Vector2 touchPosition)
    {
        GameObject merryGo = TriangleUtils.FindAttachedMerryGo(attachedTriangle);
        if (merryGo != null)
        {
            return;
        }

        // The group is ordered for sliding, and its first member sets the row and the endpoints
        // returned by FindSlideEndpoints.
        List<GameObject> attachedTriangles = TriangleUtils.SortDiamondForSlide(TriangleUtils.GetAllAttachedTriangles(attachedTriangle));

        //Sideline with largest distance from the touchdown point
        List<Vector2> points = GameplayState.GPS.Graph.FindSlideEndpoints(attachedTriangles[0]);

        //Part that is closest to touch to stick to touch as we go along
        int closestGridX = int.MaxValue;

        float closestDistance = float.MaxValue;
        // Visits every second grid column from the first endpoint. For endpoints at x = 3 and x =
        // 9 it tests 3, 5, 7 and 9 and keeps the one whose sprite centre is horizontally closest
        // to the touch.
        for (int i = 0; i <= Math.Abs((int)points[1].x - (int)points[0].x); i += 2)
        {
            Vector2 point = GameGridUtils.ConvertGridCoorToWorldSpriteCenter((int)points[0].x + i, (int)points[0].y);
            if (Math.Abs(touchPosition.x - point.x) < closestDistance)
            {
                closestDistance = Math.Abs(touchPosition.x - point.x);
                closestGridX = (int)points[0].x + i;
            }
        }

        Vector2 closestTrianglePosCenter = GameGridUtils.ConvertWorldToGridCoord(attachedTriangles[0].transform.position);

        Vector2 pos = GameGridUtils.ConvertGridCoorToWorldSpriteCenter(closestGridX, (int)closestTrianglePosCenter.y);
        float targetWorldX = pos.x;

        //Move triangle to new position
        float amtToMove = 0;
        // World-space shift that places the first member over the chosen column. Applying it to
        // the topmost parent below carries every member by the same amount.
        amtToMove = targetWorldX - attachedTriangles[0].transform.position.x;

        for (int i = 0; i < attachedTriangles.Count; i++)
        {
            GameplayController.GPC.RemoveTriangleFromGraph(attachedTriangles[i].transform.position);
        }

        // Shifts under 0.1 world units are not recorded, so holding a finger still does not fill
        // the undo stack.
        if (Mathf.Abs(amtToMove) > 0.1f)
            previousActions.Push(new TriangleSlideAction(attachedTriangle));

        Transform parent = TriangleUtils.GetTopmostParent(attachedTriangle);
        float parentsXPosition = parent.transform.position.x;
        parentsXPosition += amtToMove;
        Vector2 newParentPos = new Vector2(parentsXPosition, parent.transform.position.y);
        parent.transform.position = newParentPos;

        for (int i = 0; i < attachedTriangles.Count; i++)
        {
            GameplayController.GPC.AddTriangleToGraph(attachedTriangles[i].transform.position);
        }
    }

    #region Triangle Set up

    /// <summary>
    /// Sets up the movement for a single triangle object. This triangle can move along another attached triangle.
    /// </summary>
    /// <param name="selectedTriangle">The game object that the user selected.</param>
    private void SetupSingleTriangle(GameObject selectedTriangle)
    {
        //Only perform move if the the triangle is connected on one side to another stationary triangle.
        if (!IsTriangleMoveable(selectedTriangle))
        {
            //It's not moveable, so indicate to the user this move is not valid.
            EventManager.RaiseEvent(EventManager.Events.InvalidMove);
            // Shakes the screen and blocks input briefly. Clearing activeTriangle tells
            // HandleTouchBegin to skip the touch marker.
            StartCoroutine(MakeTriangleVibrate(shakeAnimator));
            activeTriangle = null;
            return;
        }
        Animator anim = selectedTriangle.GetComponent<Animator>();
        anim.SetBool("touched", true);
        // Taken out of the graph so its own cell does not block the path searches made while it is
        // dragged. HandleTouchEnd puts it back.
        GameplayController.GPC.RemoveTriangleFromGraph(selectedTriangle.transform.position);
    }


    /// <summary>
    /// Only members still tagged attached are re-added. Members re-tagged after a mirror join are
    /// left for the caller.
    /// </summary>
    public void AddAttachedTrianglesToGraph(GameObject triangle)
    {
        List<GameObject> triangleList = TriangleUtils.GetAllAttachedTriangles(triangle);
        foreach (GameObject tri in triangleList)
        {
            if (tri.transform.tag == Constants.TAG_ATTACHED_TRIANGLE)
            {
                GameplayController.GPC.AddTriangleToGraph(tri.transform.position);
            }
        }
    }

    /// <summary>
    /// Checks the whole group before removing it from the graph. An undo skips the check because
    /// the earlier position was already legal. Returns false, after shaking the screen, when the
    /// group cannot move.
    /// </summary>
    public bool SetupAttachedTriangle(GameObject activeTriangle, bool isUndoAction)
    {
        List<GameObject> attachedTriangles = TriangleUtils.GetAllAttachedTriangles(activeTriangle);
        if (IsAttachedGroupMoveable(attachedTriangles) || isUndoAction)
        {
            if (!isUndoAction)
            {
                Transform parent = TriangleUtils.GetTopmostParent(activeTriangle);
                Animator attachAnim = parent.GetComponent<Animator>();
            }

            List<GameObject> attachedTriList = TriangleUtils.GetAllAttachedTriangles(activeTriangle);
            for (int i = 0; i < attachedTriList.Count; i++)
            {
                GameObject tri = attachedTriList[i];
                // Mirrors re-added separately by HandleTouchEnd are skipped here; only members
                // tagged attached leave the graph.
                if (tri.CompareTag(Constants.TAG_ATTACHED_TRIANGLE))
                {
                    GameplayController.GPC.RemoveTriangleFromGraph(tri.transform.position);
                }
            }
            return true;
        }
        else
        {
            EventManager.RaiseEvent(EventManager.Events.InvalidMove);
            StartCoroutine(MakeTriangleVibrate(shakeAnimator));
            return false;
        }
    }

    /// <summary>
    /// Only the line is created here; the group stays in the graph until HandleSlide repositions
    /// it.
    /// </summary>
    public void SetupSlideTriangle(GameObject activeTriangle)
    {
        GameplayController.GPC.CreateSlideLine(activeTriangle);
    }

    public void SetupMirrorTriangle(GameObject activeTriangle, bool isUndoAction)
    {
        // Both mirrors must be free to pivot, because they always move together. If either is
        // blocked the gesture is cancelled by clearing activeTriangle.
        otherMirrorTriangle = GetOtherMirrorTriangle(activeTriangle);
        if (!IsTriangleMoveable(activeTriangle) || !IsTriangleMoveable(otherMirrorTriangle))
        {
            EventManager.RaiseEvent(EventManager.Events.InvalidMove);
            StartCoroutine(MakeTriangleVibrate(shakeAnimator));
            this.activeTriangle = null;
            return;
        }

        if (!isUndoAction)
        {
            Animator anim = activeTriangle.GetComponent<Animator>(),
                otherAnim = otherMirrorTriangle.GetComponent<Animator>();
            anim.SetBool("touched", true);
            otherAnim.SetBool("touched", true);
        }
        // Both mirrors leave the graph so neither blocks the other's path. HandleTouchEnd re-adds
        // both.
        GameplayController.GPC.RemoveTriangleFromGraph(activeTriangle.transform.position);
        GameplayController.GPC.RemoveTriangleFromGraph(otherMirrorTriangle.transform.position);
    }
    #endregion

    /// <summary>
    /// Converts the triangle to grid coordinates and lets the shared graph plan a route toward the
    /// touch point. The result has the first step on top.
    /// </summary>
    public Stack<Vector2> GetPathForTriangle(Vector2 trianglePosition, Vector2 touchPosition)
    {
        Vector2 gridCoord = GameGridUtils.ConvertWorldToGridCoord(trianglePosition);
        return GameplayState.GPS.Graph.FindPathToDestination((int)gridCoord.x, (int)gridCoord.y, touchPosition);
    }

    /// <summary>
    /// Paths a merry-go triangle on a throwaway graph that holds only its launch pad and the
    /// unattached triangles near its pivot. This keeps distant pieces from blocking it. A first
    /// step into a cell with more than one neighbour in the real graph is refused with an empty
    /// path.
    /// </summary>
    private Stack<Vector2> GetPathForMerryGoTriangle(GameObject merryGoTriangle, Vector2 touchPositionWorld)
    {
        //Creates a modified graph with no blocking triangles for Merry Go pathing
        Transform top = merryGoTriangle.transform.Find(Constants.MERRY_GO_PIVOT_NAME);
        Vector2 worldCoordTop = new Vector2(top.position.x, top.position.y + 27.7128f); //Y value to move topleft of triangle to launchpad left corner
        Vector2 topCoord = GameGridUtils.ConvertWorldToGridCoord(worldCoordTop);
        Graph g = new Graph(GameplayState.GPS.Level.gameWidth, GameplayState.GPS.Level.gameHeight);
        Vector2 merryGoCoord = GameGridUtils.ConvertWorldToGridCoord(merryGoTriangle.transform.position);
        g.AddMerryGoTriangle((int)topCoord.x, (int)topCoord.y);
        LayerMask fixed_triangle_mask = 1 << LayerMask.NameToLayer(Constants.TRIANGLE_LAYER) | 1 << LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER);
        // Radius 5 around the pivot, on the loose and fixed triangle layers. Members of the
        // merry-go's own group are excluded so they do not block it.
        Collider2D[] attachedTrianglesColliders = Physics2D.OverlapCircleAll(top.position, 5, fixed_triangle_mask);

        foreach (Collider2D cc in attachedTrianglesColliders)
        {
            if (cc.gameObject != merryGoTriangle && !TriangleUtils.AreTrianglesAttached(merryGoTriangle, cc.gameObject))
            {
                Vector2 ccCoord = GameGridUtils.ConvertWorldToGridCoord(cc.transform.position);
                g.AddToTrianglePositions((int)ccCoord.x, (int)ccCoord.y);
            }
        }
        Stack<Vector2> mgMoveSet = g.FindPathToDestination((int)merryGoCoord.x, (int)merryGoCoord.y, touchPositionWorld);
        // The refusal returns an empty stack rather than null, so HandleTouchMove still passes it
        // to MoveTriangleOnPath, which does nothing for an empty path.
        if (mgMoveSet.Count > 0 && GameplayState.GPS.Graph.GetNeighborCountForCoord((int)mgMoveSet.Peek().x, (int)mgMoveSet.Peek().y) > 1)
        {
            return new Stack<Vector2>();
        }
        return mgMoveSet;
    }

    /// <summary>
    /// Chooses which member of an attached group will pivot and returns its path. Candidates are
    /// tried from the one closest to the target node outward, and the first whose simulated
    /// rotation stays legal becomes activeTriangle. An empty stack means no move this frame.
    /// </summary>
    private Stack<Vector2> GetPathForAttachedTriangle(GameObject attachedTriangle)
    {
        Stack<Vector2> moveList = new Stack<Vector2>();

        // A group tied to more than one merry-go cannot move at all, so the screen shakes and an
        // empty path is returned.
        if (TriangleUtils.IsObjectAttachedToMultipleMerryGo(attachedTriangle))
        {
            StartCoroutine(MakeTriangleVibrate(shakeAnimator));
            return moveList;
        }
        List<GameObject> allAttachedTriangles = TriangleUtils.GetAllAttachedTriangles(attachedTriangle);
        //Checks for merry go in attached group
        GameObject merryGoTriangle = TriangleUtils.FindAttachedMerryGo(attachedTriangle);
        // With a merry-go in the group, only the merry-go is tried as the pivoting member.
        if (merryGoTriangle != null)
        {
            allAttachedTriangles.Clear();
            allAttachedTriangles.Add(merryGoTriangle);
        }
        // Target node is the connected node nearest the touch across all candidates. Its world
        // position orders the candidates by distance.
        int estimatedNodeToTravelTo = GetNearestNodeToAllAttachedTriangles(allAttachedTriangles);
        Vector2 nodeWorldPos = GameplayState.GPS.Graph.ConvertNodeToWorldCoord(estimatedNodeToTravelTo, false);
        List<GameObject> sortedAttachedTrianglesToNode = allAttachedTriangles.OrderBy((v) => Vector2.Distance(v.transform.position, nodeWorldPos)).ToList();
        bool pathFound = true;
        while (pathFound && sortedAttachedTrianglesToNode.Count != 0)
        {
            //Checks each triangle for path starting at nearest to node. Stops looking when we get a move as far as ACTUALLY closest triangle + node path
            GameObject candidateTri = sortedAttachedTrianglesToNode.ElementAt(0);
            sortedAttachedTrianglesToNode.RemoveAt(0);
            if (IsTriangleMoveable(candidateTri))
            {
                Vector2 candidateTriGridLocation = GameGridUtils.ConvertWorldToGridCoord(candidateTri.transform.position);
                int candidateNode = GameplayState.GPS.Graph.ConvertCoordToNode((int)candidateTriGridLocation.x, (int)candidateTriGridLocation.y);
                // A candidate already standing on the target node ends the search with an empty
                // path, since there is nowhere to go.
                if (estimatedNodeToTravelTo == candidateNode)
                {
                    moveList.Clear();
                    return moveList;
                }

                if (merryGoTriangle != null)
                {
                    moveList = GetPathForMerryGoTriangle(candidateTri, touchedWorldPosition);
                }
                else
                {
                    moveList = GetPathForTriangle(candidateTri.transform.position, touchedWorldPosition);
                }

                if (moveList.Count > 0)
                {
                    // IsValidMoveForAttachedTriangle rotates copies of the group and rejects the
                    // step if any copy leaves the board or overlaps a triangle outside the group.
                    // The next candidate is then tried.
                    bool isValid = IsValidMoveForAttachedTriangle(moveList, candidateTri);
                    if (!isValid)
                    {
                        moveList.Clear();
                        continue;
                    }

                    pathFound = false;
                    // The chosen member becomes activeTriangle. MoveTriangleOnPath and
                    // HandleTouchEnd then work from it, not from the triangle first touched.
                    activeTriangle = candidateTri;
                }
            }
        }
        return moveList;
    }

    /// <summary>
    /// Returns int.MinValue for an empty list. Otherwise it returns the node, among each triangle's
    /// nearest connected node, that lies closest to touchedWorldPosition.
    /// </summary>
    private int GetNearestNodeToAllAttachedTriangles(List<GameObject> attachedTriangles)
    {
        int estimateNodeToMove = int.MinValue;
        float closestDistance = float.MaxValue;
        for (int i = 0; i < attachedTriangles.Count; i++)
        {
            int closestNodeToTri = GameplayState.GPS.Graph.FindNearestConnectedNodeToTouch(attachedTriangles[i].transform.position, touchedWorldPosition);
            Vector2 nodeWorldPoint = GameplayState.GPS.Graph.ConvertNodeToWorldCoord(closestNodeToTri);
            float distance = Vector2.Distance(nodeWorldPoint, touchedWorldPosition);
            if (distance < closestDistance)
            {
                estimateNodeToMove = closestNodeToTri;
                closestDistance = distance;
            }
        }
        return estimateNodeToMove;
    }

    /// <summary>
    /// Plans the touched mirror's path and moves the partner by the same grid offset. With the
    /// touched mirror at (4, 2), a first step to (5, 2) and the partner at (10, 6), the partner's
    /// target is (11, 6).
    /// </summary>
    private Stack<Vector2> GetPathForMirrorTriangles(GameObject touchedTri, Vector2 touchPosition)
    {
        GameObject otherMirrorTri = GetOtherMirrorTriangle(touchedTri);
        Vector2 mirrorTriGrid = GameGridUtils.ConvertWorldToGridCoord(touchedTri.transform.position);
        Vector2 otherMirrorTriGrid = GameGridUtils.ConvertWorldToGridCoord(otherMirrorTri.transform.position);
        Stack<Vector2> moveList = GameplayState.GPS.Graph.FindPathToDestination((int)mirrorTriGrid.x, (int)mirrorTriGrid.y, touchPosition);
        if (moveList.Count > 0)
        {
            Vector2 gridMove = moveList.Peek();
            Vector2 mirrorMove = mirrorTriGrid - gridMove;
            Vector2 otherMirrorMove = otherMirrorTriGrid - mirrorMove;

            // The partner's target must be free and have fewer than two occupied neighbours.
            // Otherwise null is returned and the pair does not move.
            bool cannotMove = GameplayState.GPS.Graph.IsGridPositionOccupied(otherMirrorMove);
            cannotMove = cannotMove || GameplayState.GPS.Graph.GetNeighborCountForCoord((int)otherMirrorMove.x, (int)otherMirrorMove.y) >= 2;
            if (!cannotMove)
            {
                return moveList;
            }
        }
        return null;
    }

    /// <summary>
    /// Relies on exactly two objects tagged as mirrors existing. Any other count throws, including
    /// after a mirror join has re-tagged one of them.
    /// </summary>
    private GameObject GetOtherMirrorTriangle(GameObject activeMirrorTri)
    {
        GameObject[] mirrorTries = GameObject.FindGameObjectsWithTag(Constants.TAG_MIRROR_TRIANGLE);
        if (mirrorTries.Length != 2)
        {
            throw new UnityException("Incorrect number of mirror triangles in the scene right now! Should be 2 there are " + mirrorTries.Length);
        }
        // Returns the first found object unless it is the argument, so an argument that is not a
        // mirror gets the first mirror back.
        return mirrorTries[0] == activeMirrorTri ? mirrorTries[1] : mirrorTries[0];
    }

    /// <summary>
    /// Picks the corner to rotate about. A merry-go, or a group holding one, always uses the
    /// merry-go pivot child. Otherwise the corners are sorted by distance to the target and the
    /// first connected one wins. Null means no corner is connected.
    /// </summary>
    private GameObject GetNearestCorner(GameObject activeTriangle, Vector2 target)
    {
        GameObject merryGo = TriangleUtils.FindAttachedMerryGo(activeTriangle);
        if (merryGo != null || activeTriangle.tag.Contains(Constants.MERRY_GO_NAME_PREFIX))
        {
            Transform cornerForMerryGo = merryGo != null ? merryGo.transform.Find(Constants.MERRY_GO_PIVOT_NAME) : activeTriangle.transform.Find(Constants.MERRY_GO_PIVOT_NAME);
            return cornerForMerryGo.gameObject;
        }
        GameObject[] corners = GetSortedCornerObjects(activeTriangle, target);
        for (int i = 0; i < corners.Length; i++)
        {
            if (IsPivotConnected(corners[i]))
            {
                return corners[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Only active children on the corner layer are returned, nearest to the given point first.
    /// </summary>
    private GameObject[] GetSortedCornerObjects(GameObject activeTriangle, Vector2 touchPoint)
    {
        List<GameObject> allCorners = new List<GameObject>();

        for (int index = 0; index < activeTriangle.transform.childCount; index++)
        {
            Transform trans = activeTriangle.transform.GetChild(index);
            if (trans.gameObject.activeSelf == true && trans.gameObject.layer == LayerMask.NameToLayer(Constants.CORNER_LAYER))
            {
                allCorners.Add(trans.gameObject);
            }
        }
        return allCorners.OrderBy((v) => Vector2.Distance(v.transform.position, touchPoint)).ToArray();
    }

    /// <summary>
    /// Compares squared distances, which gives the same order as real distances without a square
    /// root.
    /// </summary>
    private GameObject GetTriangleObject(Vector3 touchWorldPoint)
    {
        Collider2D[] tris = Physics2D.OverlapCircleAll(touchWorldPoint, touchThreshold, 1 << LayerMask.NameToLayer(Constants.TRIANGLE_LAYER));
        if (tris.Length > 0)
        {
            Collider2D bestTri = tris[0];
            float shortestDistance = (tris[0].transform.position - touchWorldPoint).sqrMagnitude;
            for (int i = 1; i < tris.Length; ++i)
            {
                float distance = (tris[i].transform.position - touchWorldPoint).sqrMagnitude;
                if (distance < shortestDistance)
                {
                    shortestDistance = distance;
                    bestTri = tris[i];
                }
            }
            return bestTri.gameObject;
        }
        return null;
    }

    #region Touch & Movement Actions

    private Vector2? GetTouchedWorldPostion(Vector2 touchPos)
    {
        Collider2D tri = Physics2D.OverlapPoint(touchPos, 1 << LayerMask.NameToLayer(Constants.TOUCH_TRIANGLE_LAYER));
        return tri == null ? default(Vector2?) : tri.gameObject.transform.position;
    }

    /// <summary>
    /// Returns ±60 degrees for one roll about the given corner. Targets within 0.5 units
    /// horizontally count as a vertical step, and the sign comes from the corner's side and the
    /// vertical direction. For a sideways step, it comes from whether the corner is above or below
    /// the triangle's centre.
    /// </summary>
    public float GetRotationAngleForMove(GameObject triangle, Vector2 currentMoveWorldCoord, GameObject nearestCorner)
    {
        float rotationAngle;
        const float threshold = 0.5f;
        if (Math.Abs(currentMoveWorldCoord.x - triangle.transform.position.x) < threshold)
        {
            //x stay the same
            if (nearestCorner.transform.position.x > triangle.transform.position.x)
            {
                rotationAngle = (currentMoveWorldCoord.y > triangle.transform.position.y) ? -60 : 60;
            }
            else
            {
                rotationAngle = (currentMoveWorldCoord.y > triangle.transform.position.y) ? 60 : -60;
            }
        }
        else if (currentMoveWorldCoord.x > triangle.transform.position.x)
        {
            //x increase
            rotationAngle = (nearestCorner.transform.position.y > triangle.transform.position.y) ? 60 : -60;
        }
        else if (currentMoveWorldCoord.x < triangle.transform.position.x)
        {
            //x decrease
            rotationAngle = (nearestCorner.transform.position.y > triangle.transform.position.y) ? -60 : 60;
        }
        else
        {
            // Reached only when neither x comparison holds, such as with a NaN coordinate. The
            // angle is 0 and an error is logged.
            rotationAngle = 0;
            Debug.LogError("Error in TriangleController moveTriangle method");
        }
        return rotationAngle;
    }

    /// <summary>
    /// Checks the chosen angle by rotating a temporary object about the corner. If it lands more
    /// than 0.2 units from the target on either axis, -1 is returned. Callers treat -1 as a
    /// rejection because real angles are only ±60 or 0.
    /// </summary>
    public float GetRotationAnlgeForMirrorMove(GameObject triangle, Vector2 currentMoveWorldCoord, GameObject nearestCorner)
    {
        float rotationAngle = GetRotationAngleForMove(triangle, currentMoveWorldCoord, nearestCorner);

        GameObject dummyTri = new GameObject();
        dummyTri.transform.position = triangle.transform.position;
        dummyTri.transform.rotation = triangle.transform.rotation;
        dummyTri.transform.RotateAround(nearestCorner.transform.position, Vector3.forward, rotationAngle);
        if (!(Mathf.Abs(dummyTri.transform.position.x - currentMoveWorldCoord.x) < .2 && Mathf.Abs(dummyTri.transform.position.y - currentMoveWorldCoord.y) < .2))
        {
            rotationAngle = -1;
        }
        Destroy(dummyTri);
        return rotationAngle;
    }

    #region Attach & Stick Helper Functions

    /// <summary>
    /// Simulates the group's rotation in small increments using copies of each member and each of
    /// its corners. At every increment each copy must stay on the board and overlap no triangle
    /// outside this group. The move list is returned with the same contents.
    /// </summary>
    private bool IsValidMoveForAttachedTriangle(Stack<Vector2> moveList, GameObject candidateTri)
    {
        //Gets first move for candidate triangle and stores it as world position.
        Vector2 firstMove = moveList.Pop();
        Vector2 firstMoveWorldCoord = GameGridUtils.ConvertGridCoordToWorld((int)firstMove.x, (int)firstMove.y);
        //Gets second move for triangle and the stores it for rotation information
        Vector2 rotateTowardNextMove;
        if (moveList.Count > 0)
        {
            rotateTowardNextMove = GameGridUtils.ConvertGridCoordToWorld((int)moveList.Peek().x, (int)moveList.Peek().y);
        }
        else
        {
            rotateTowardNextMove = firstMoveWorldCoord;
        }
        // The first step is pushed back so the caller's path is unchanged. It was only popped to
        // look at the step after it.
        moveList.Push(firstMove);
        //Gets nearest corner to move (Usually this is coming from first move to a position that will be illegal)
        GameObject nearestCorner = GetNearestCorner(candidateTri, rotateTowardNextMove);


        List<GameObject> attachedTrianglesForCandidate = TriangleUtils.GetAllAttachedTriangles(candidateTri);

        float rotationAngle = GetRotationAngleForMove(candidateTri, firstMoveWorldCoord, nearestCorner);

        // Splits the turn into steps that get finer as the group grows; Floor rounds negative
        // angles away from zero. With 2 members, 60 becomes 10, and the loop below runs 5 times,
        // for 50 degrees. With 3 members, 60 gives 8 for 7 runs, while -60 gives -9 for 6 runs. An
        // angle of 0 runs nothing and is valid.
        int rotationValue = (int)Mathf.Floor(rotationAngle / (attachedTrianglesForCandidate.Count + 4));
        List<Transform> cornerTransList = new List<Transform>();
        Transform attachedParent = TriangleUtils.GetTopmostParent(candidateTri);
        bool isValid = true;
        foreach (GameObject tri in attachedTrianglesForCandidate)
        {
            GameObject triCopy = new GameObject(tri.gameObject.name);
            Transform triTrans = triCopy.transform;
            triTrans.position = tri.transform.position;
            triTrans.rotation = tri.transform.rotation;
            cornerTransList.Add(triTrans);

            foreach (Transform corner in tri.transform)
            {
                if (corner.gameObject.layer == LayerMask.NameToLayer(Constants.CORNER_LAYER))
                {
                    GameObject cornerCopy = new GameObject(corner.gameObject.name);
                    Transform cornerTrans = cornerCopy.transform;
                    cornerTrans.position = corner.position;
                    cornerTrans.rotation = corner.rotation;
                    cornerTransList.Add(cornerTrans);
                }
            }
        }
        int rotationTimes = 0;
        for (float totalRotationMoved = 0; Mathf.Abs(totalRotationMoved + rotationValue) < Mathf.Abs(rotationAngle); totalRotationMoved += rotationValue)
        {
            foreach (Transform tri in cornerTransList)
            {
                rotationTimes++;
                tri.RotateAround(nearestCorner.transform.position, Vector3.forward, rotationValue);

                //Checks if position is not on game grid
                Vector2 testValid = GameGridUtils.ConvertWorldToGridCoord(tri.position);
                // A copy that lands outside the grid's 0..width-1 or 0..height-1 range makes the
                // move invalid.
                if (testValid.x < 0 || testValid.y < 0 || testValid.x > GameplayController.GPC.GameWidth - 1 || testValid.y > GameplayController.GPC.GameHeight - 1)
                {
                    isValid = false;
                }

                //Checks if rotated triangle will overlap with any existing triangles
                int layer_mask = 1 << LayerMask.NameToLayer(Constants.TRIANGLE_LAYER) | 1 << LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER);
                Collider2D[] hitColliders = Physics2D.OverlapPointAll(tri.position, layer_mask);
                if (hitColliders.Length > 0)
                {
                    foreach (Collider2D colliderHit in hitColliders)
                    {
                        GameObject triangleHit = colliderHit.gameObject;
                        Transform triangleHitTopParent = TriangleUtils.GetTopmostParent(triangleHit);

                        // An overlap is allowed only with triangles sharing this group's topmost
                        // parent. A foreign hit also moves the debugging circle to the colliding
                        // spot.
                        isValid = isValid && (triangleHitTopParent == attachedParent);
                        if (!(triangleHitTopParent == attachedParent))
                        {
                            debuggingCircle.transform.position = new Vector3(tri.position.x, tri.position.y, 0);
                        }
                    }
                    if (!isValid)
                    {
                        //Setting rotation to greater than initial rotation angle so the while loop breaks, and we don't get extra rotation times.
                        totalRotationMoved = float.MaxValue;
                    }
                }
            }
        }
        // Removes every copy made for the simulation, centres and corners alike, whether the test
        // passed or failed.
        UnityUtils.DestroyAllObjectsInList(cornerTransList);

        return isValid;
    }

    /// <summary>
    /// Creates a new sticky parent at the first triangle's pose under the GameplayTriangles object.
    /// It moves each triangle, or its existing topmost parent, beneath it, so joining two groups
    /// nests both old parents. The new parent gets an animator entry and the old group parents lose
    /// theirs.
    /// </summary>
    private void StickTrianglesTogether(GameObject triangleOne, GameObject triangleTwo)
    {
        EventManager.RaiseEvent(EventManager.Events.TriangleStuckTogether);
        GameObject stickyParent = Instantiate(stickyParentPrefab, triangleOne.transform.position, triangleOne.transform.rotation);
        stickyParent.transform.parent = GameObject.Find("GameplayTriangles").transform;
        stickyParent.tag = Constants.TAG_STICKY_PARENT;
        animationManager.AddTriangleAnimator(stickyParent, false);
        Transform parentOne = TriangleUtils.GetTopmostParent(triangleOne);
        Transform parentTwo = TriangleUtils.GetTopmostParent(triangleTwo);

        // A loose triangle's own animator is dropped only when neither triangle is on the fixed
        // layer. Against a fixed triangle it stays registered.
        if (parentOne == null)
        {
            triangleOne.transform.parent = stickyParent.transform;
            if (triangleOne.layer != LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER) && triangleTwo.layer != LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER))
            {
                animationManager.RemoveTriangleAnimator(triangleOne);
            }
        }
        else
        {
            parentOne.parent = stickyParent.transform;
            animationManager.RemoveTriangleAnimator(parentOne.gameObject);
        }

        if (parentTwo == null)
        {
            triangleTwo.transform.parent = stickyParent.transform;
            if (triangleOne.layer != LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER) && triangleTwo.layer != LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER))
            {
                animationManager.RemoveTriangleAnimator(triangleTwo);
            }
        }
        else
        {
            parentTwo.parent = stickyParent.transform;
            animationManager.RemoveTriangleAnimator(parentTwo.gameObject);
        }

        triangleOne.tag = Constants.TAG_ATTACHED_TRIANGLE;
        triangleTwo.tag = Constants.TAG_ATTACHED_TRIANGLE;
        //where the group's own corners meet, only one of them stays on
        TriangleUtils.DisableOverlappingCircles(stickyParent);
    }

    #endregion

    /// <summary>
    /// A loose triangle can move when fewer than two neighbours surround it and at least one of its
    /// corners touches another corner. Merry-go types skip the corner test but keep the neighbour
    /// limit. It throws if the TriangleType component is missing.
    /// </summary>
    private bool IsTriangleMoveable(GameObject activeTriangle)
    {
        Graph g = GameplayState.GPS.Graph;
        Vector2 triCoord = GameGridUtils.ConvertWorldToGridCoord(activeTriangle.transform.position);
        int neighbors = g.GetNeighborCountForCoord((int)triCoord.x, (int)triCoord.y);
        bool hasMoveableCorner = false;

        //Special Cases for Merry Go logic for moving
        TriangleType activeScript = activeTriangle.GetComponent<TriangleType>();
        if (activeScript == null)
        {
            throw new UnityException("Cannot find TriangleType script on triangle.");
        }
        Triangle.TRIANGLETYPES activeType = activeScript.type;
        switch (activeType)
        {
            case Triangle.TRIANGLETYPES.MerryGoTop:
            case Triangle.TRIANGLETYPES.MerryGoLeft:
            case Triangle.TRIANGLETYPES.MerryGoRight:
            case Triangle.TRIANGLETYPES.MerryGoLeftStickyBottom:
            case Triangle.TRIANGLETYPES.MerryGoRightStickyBottom:
            case Triangle.TRIANGLETYPES.MerryGoTopStickyBottom:
                hasMoveableCorner = true;
                if (neighbors >= 2)
                {
                    return false;
                }
                return hasMoveableCorner;
            default:
                break;
        }

        //Regular check for moveable tri
        foreach (Transform trans in activeTriangle.transform)
        {
            if (trans.gameObject.layer == LayerMask.NameToLayer(Constants.CORNER_LAYER) && IsPivotConnected(trans.gameObject))
            {
                hasMoveableCorner = true;
            }
        }
        // Example: one neighbour plus a connected corner allows the move; two neighbours or no
        // connected corner refuse it.
        return neighbors < 2 && hasMoveableCorner;
    }

    /// <summary>
    /// Decides whether an attached group may roll. Groups of three or fewer reject any member with
    /// more than one outside neighbour, and every group rejects a member with three. At least one
    /// connected corner, or a member named with Merry, is required. Two- and three-member groups
    /// then get shape-specific occupancy checks, and larger groups are allowed.
    /// </summary>
    private bool IsAttachedGroupMoveable(List<GameObject> attachedTriangles)
    {
        Graph g = GameplayState.GPS.Graph;

        int totalAttachedNeighborCount = 0;

        bool hasMoveableCorner = false;
        //Checks the corners of all attached triangles and saves this point for later checks.
        List<Vector2> gridPositions = new List<Vector2>();
        for (int i = 0; i < attachedTriangles.Count; i++)
        {
            GameObject triangle = attachedTriangles[i];
            Vector2 triCoord = GameGridUtils.ConvertWorldToGridCoord(triangle.transform.position);
            gridPositions.Add(triCoord);
            // Passing the group lets the count ignore the group's own members, so a member
            // touching its partners is not treated as blocked.
            int neighbors = g.GetNeighborCountForCoord((int)triCoord.x, (int)triCoord.y, attachedTriangles);

            //Check diamond cannot have more than one neighbor
            if ((attachedTriangles.Count <= 3 && neighbors > 1) || neighbors == 3)
            {
                return false;
            }

            totalAttachedNeighborCount += neighbors;


            //Validates that one triangles corner can touch a legal sticky spot 
            if (triangle.name.Contains("Merry"))
            {
                hasMoveableCorner = true;
            }
            else
            {
                foreach (Transform trans in triangle.transform)
                {
                    if (trans.gameObject.layer == LayerMask.NameToLayer(Constants.CORNER_LAYER) && IsPivotConnected(trans.gameObject))
                    {
                        hasMoveableCorner = true;
                    }
                }
            }

        }

        if (!hasMoveableCorner)
        {
            return false;
        }

        // With fewer than two outside neighbours in total, the group has a connected corner by
        // this point and may move without the shape checks.
        if (totalAttachedNeighborCount < 2)
        {
            if (hasMoveableCorner)
            {
                return true;
            }
        }

        //For attach groups with a count greater than 2, we can't attach diamonds or corner triangles. 
        if (attachedTriangles.Count == 1 && totalAttachedNeighborCount > 2)
        {
            return false;
        }

        //Attached diamond check
        if (attachedTriangles.Count == 2)
        {
            // A two-member group is checked from its bottom-left member only.
            GameObject bottomLeft = TriangleUtils.GetBottomLeftmostTriangle(attachedTriangles);
            Vector2 bottomLeftCoord = GameGridUtils.ConvertWorldToGridCoord(bottomLeft.transform.position);
            return IsAttachedDiamondMoveable(bottomLeftCoord, gridPositions);
        }

        //Attached corner triangle check
        if (attachedTriangles.Count == 3)
        {
            // A three-member group must pass the diamond check from every member before the layout
            // patterns below are examined.
            bool canMove = true;
            foreach (GameObject tri in attachedTriangles)
            {
                Vector2 triCoord = GameGridUtils.ConvertWorldToGridCoord(tri.transform.position);
                canMove = canMove && IsAttachedDiamondMoveable(triCoord, gridPositions);
            }

            if (canMove)
            {
                GameObject check = TriangleUtils.GetBottomLeftmostTriangle(attachedTriangles);
                Vector2 triCoord = GameGridUtils.ConvertWorldToGridCoord(check.transform.position);
                float x = triCoord.x;
                float y = triCoord.y;
                // Parity of x + y decides which set of layout patterns applies. Each pattern
                // checks two occupied cells beside the group and requires four other cells to be
                // free.
                bool isOdd = (x + y) % 2 == 1;

                if (isOdd)
                {
                    if (gridPositions.Contains(new Vector2(x + 1, y)) && gridPositions.Contains(new Vector2(x + 2, y)))
                    {
                        if (g.IsGridPositionOccupied(x, y + 1) && g.IsGridPositionOccupied(x + 2, y + 1))
                        {
                            bool noErrors = !g.IsGridPositionOccupied(x - 1, y - 1) && !g.IsGridPositionOccupied(x, y - 1) &&
                                            !g.IsGridPositionOccupied(x + 2, y - 1) && !g.IsGridPositionOccupied(x + 3, y - 1);
                            return noErrors;
                        }
                    }
                    else if (gridPositions.Contains(new Vector2(x + 1, y + 1)))
                    {
                        if (g.IsGridPositionOccupied(x + 1, y) && g.IsGridPositionOccupied(x + 2, y + 1))
                        {
                            bool noErrors = !g.IsGridPositionOccupied(x - 2, y) && !g.IsGridPositionOccupied(x - 2, y + 1) && !g.IsGridPositionOccupied(x - 1, y + 2) && !g.IsGridPositionOccupied(x, y + 2);
                            return noErrors;
                        }
                    }
                    else if (gridPositions.Contains(new Vector2(x - 1, y + 1)))
                    {
                        if (g.IsGridPositionOccupied(x - 1, y) && g.IsGridPositionOccupied(x - 2, y + 1))
                        {
                            bool noErrors = !g.IsGridPositionOccupied(x + 2, y) && !g.IsGridPositionOccupied(x + 2, y + 1) && !g.IsGridPositionOccupied(x + 1, y + 2) && !g.IsGridPositionOccupied(x, y + 2);
                            return noErrors;
                        }
                    }
                    else
                    {
                        if (g.IsGridPositionOccupied(x + 2, y) && g.IsGridPositionOccupied(x + 1, y))
                        {
                            bool noErrors = !g.IsGridPositionOccupied(x, y - 1) && !g.IsGridPositionOccupied(x - 1, y - 1) && !g.IsGridPositionOccupied(x - 2, y) && !g.IsGridPositionOccupied(x - 2, y + 1);
                            return noErrors;
                        }
                    }
                }
                else
                {
                    if (gridPositions.Contains(new Vector2(x + 1, y)) && gridPositions.Contains(new Vector2(x + 2, y)))
                    {
                        if (g.IsGridPositionOccupied(x, y - 1) && g.IsGridPositionOccupied(x + 2, y - 1))
                        {
                            bool noErrors = !g.IsGridPositionOccupied(x - 1, y + 1) && !g.IsGridPositionOccupied(x, y + 1) &&
                                            !g.IsGridPositionOccupied(x + 2, y + 1) && !g.IsGridPositionOccupied(x + 3, y + 1);
                            return noErrors;
                        }
                    }
                    else if (gridPositions.Contains(new Vector2(x + 1, y)) && gridPositions.Contains(new Vector2(x + 1, y + 1)))
                    {
                        if (g.IsGridPositionOccupied(x - 1, y) && g.IsGridPositionOccupied(x, y + 1))
                        {
                            bool noErrors = !g.IsGridPositionOccupied(x + 1, y - 1) && !g.IsGridPositionOccupied(x + 2, y - 1) && !g.IsGridPositionOccupied(x + 3, y) && !g.IsGridPositionOccupied(x + 3, y + 1);
                            return noErrors;
                        }
                    }
                }
            }
            return canMove;
        }
        // Groups of four or more that passed the neighbour and corner checks are allowed without
        // further tests.
        return true;
    }

    /// <summary>
    /// Returns false when any listed combination of occupied cells around the position holds, and
    /// true otherwise. The group's positions are passed to every occupancy query.
    /// </summary>
    private bool IsAttachedDiamondMoveable(Vector2 triGridPos, List<Vector2> gridPos)
    {
        Graph graph = GameplayState.GPS.Graph;

        // Parity of x + y picks between the two pattern sets used when the partner is not directly
        // above.
        bool oddness = (triGridPos.x + triGridPos.y) % 2 == 1;

        //Diamond is at top
        if (gridPos.Contains(new Vector2(triGridPos.x, triGridPos.y + 1)))
        {
            bool hasMove = (graph.IsGridPositionOccupied(triGridPos.x - 1, triGridPos.y, gridPos) && graph.IsGridPositionOccupied(triGridPos.x + 1, triGridPos.y + 1, gridPos))
                            || (graph.IsGridPositionOccupied(triGridPos.x + 1, triGridPos.y, gridPos) && graph.IsGridPositionOccupied(triGridPos.x - 1, triGridPos.y + 1, gridPos))
                            || (graph.IsGridPositionOccupied(triGridPos.x - 1, triGridPos.y, gridPos) && graph.IsGridPositionOccupied(triGridPos.x - 1, triGridPos.y + 1, gridPos) &&
                                (graph.IsGridPositionOccupied(triGridPos.x + 2, triGridPos.y, gridPos) || graph.IsGridPositionOccupied(triGridPos.x + 2, triGridPos.y + 1, gridPos)))
                            || (graph.IsGridPositionOccupied(triGridPos.x + 1, triGridPos.y, gridPos) && graph.IsGridPositionOccupied(triGridPos.x + 1, triGridPos.y + 1, gridPos) &&
                                (graph.IsGridPositionOccupied(triGridPos.x - 2, triGridPos.y, gridPos) || graph.IsGridPositionOccupied(triGridPos.x - 2, triGridPos.y + 1, gridPos)));
            // Branch for a partner in the cell straight above; parity is not used here.
            return !hasMove;
        }
        else
        {
            if (oddness)
            {
                bool hasMove = (graph.IsGridPositionOccupied(triGridPos.x - 1, triGridPos.y, gridPos) && graph.IsGridPositionOccupied(triGridPos.x + 2, triGridPos.y, gridPos))
                                || (graph.IsGridPositionOccupied(triGridPos.x, triGridPos.y + 1, gridPos) && graph.IsGridPositionOccupied(triGridPos.x + 1, triGridPos.y - 1, gridPos))
                                || (graph.IsGridPositionOccupied(triGridPos.x, triGridPos.y + 1, gridPos) && graph.IsGridPositionOccupied(triGridPos.x + 2, triGridPos.y, gridPos) &&
                                    (graph.IsGridPositionOccupied(triGridPos.x, triGridPos.y - 1, gridPos) || graph.IsGridPositionOccupied(triGridPos.x - 1, triGridPos.y - 1, gridPos)))
                                || (graph.IsGridPositionOccupied(triGridPos.x - 1, triGridPos.y, gridPos) && graph.IsGridPositionOccupied(triGridPos.x + 1, triGridPos.y - 1, gridPos) &&
                                    (graph.IsGridPositionOccupied(triGridPos.x + 1, triGridPos.y + 1, gridPos) || graph.IsGridPositionOccupied(triGridPos.x + 2, triGridPos.y + 1, gridPos)));
                return !hasMove;
            }
            else
            {
                bool hasMove = (graph.IsGridPositionOccupied(triGridPos.x - 1, triGridPos.y, gridPos) && graph.IsGridPositionOccupied(triGridPos.x + 2, triGridPos.y, gridPos))
                                || (graph.IsGridPositionOccupied(triGridPos.x, triGridPos.y - 1, gridPos) && graph.IsGridPositionOccupied(triGridPos.x + 1, triGridPos.y + 1, gridPos))
                                || (graph.IsGridPositionOccupied(triGridPos.x, triGridPos.y - 1, gridPos) && graph.IsGridPositionOccupied(triGridPos.x + 2, triGridPos.y, gridPos) &&
                                    (graph.IsGridPositionOccupied(triGridPos.x, triGridPos.y + 1, gridPos) || graph.IsGridPositionOccupied(triGridPos.x - 1, triGridPos.y + 1, gridPos)))
                                || (graph.IsGridPositionOccupied(triGridPos.x - 1, triGridPos.y, gridPos) && graph.IsGridPositionOccupied(triGridPos.x + 1, triGridPos.y + 1, gridPos) &&
                                    (graph.IsGridPositionOccupied(triGridPos.x + 1, triGridPos.y - 1, gridPos) || graph.IsGridPositionOccupied(triGridPos.x + 2, triGridPos.y - 1, gridPos)));
                return !hasMove;
            }
        }
    }

    /// <summary>
    /// Starts one step only: the top of the path is popped and rotated to, and the rest waits for
    /// the next drag frame to recompute. Nothing happens while a step is already running or the
    /// path is empty.
    /// </summary>
    private void MoveTriangleOnPath(Stack<Vector2> path, GameObject triangle)
    {
        if (!triangleIsMoving && path.Count > 0)
        {
            animManager.TriggerEchoAnimation(triangle);
            //Turn off button before attaching to parent, so we can start scaling and existing script still finds the parent.
            if (triangle.tag == Constants.TAG_ATTACHED_TRIANGLE)
            {
                Transform parent = TriangleUtils.GetTopmostParent(activeTriangle);
                Animator attachAnim = parent.GetComponent<Animator>();
                attachAnim.SetBool("touched", false);
            }
            else
            {
                Animator anim = triangle.GetComponent<Animator>();
                anim.SetBool("touched", false);
            }

            triangleIsMoving = true;
            Vector2 nextCoord = path.Pop();
            Vector2 currentPos = GameGridUtils.ConvertWorldToGridCoord(triangle.transform.position);
            Vector2 nextPos = GameGridUtils.ConvertGridCoordToWorld((int)nextCoord.x, (int)nextCoord.y);
            Vector2 rotateTowardNextMove;
            if (path.Count > 0)
            {
                rotateTowardNextMove = GameGridUtils.ConvertGridCoordToWorld((int)path.Peek().x, (int)path.Peek().y);
            }
            else
            {
                rotateTowardNextMove = nextPos;
            }
            // The pivot is chosen toward the step after the next one, when there is one, so the
            // roll leans toward where the path continues.
            GameObject nearestCorner = GetNearestCorner(triangle, rotateTowardNextMove);
            // The move is recorded now but pushed onto the undo stack by RotateObject only when
            // the rotation completes without snapping back.
            TriangleMoveAction moveAction = new TriangleMoveAction(triangle, currentPos, nextCoord, nearestCorner);
            MoveTriangleToNextPosition(nextCoord, triangle, nearestCorner, moveAction);
        }
    }

    /// <summary>
    /// Rolls both mirrors together. The touched mirror's connected corners are tried nearest to the
    /// path first. Each needs a matching connected corner on the partner at the same offset from
    /// its centre and a simulated landing within tolerance. If nothing starts, the path is cleared.
    /// </summary>
    public void MoveMirrorTriangle(GameObject triangle, Stack<Vector2> path)
    {
        Animator anim = triangle.GetComponent<Animator>();
        anim.SetBool("touched", false);
        GameObject otherMirrorTriangle = GetOtherMirrorTriangle(triangle);
        Animator otherMirrorAnim = otherMirrorTriangle.GetComponent<Animator>();
        otherMirrorAnim.SetBool("touched", false);
        Vector2 nextCoord = path.Pop();

        // Drag distance keeps accumulating while steps are refused, so a finger that keeps moving
        // eventually allows the return step.
        this.moveDeltaSinceLastMove += this.inputWr.GetDelta().magnitude;

        // Refuses to step back into the cell just left until the drag has moved at least 5 units
        // since the last mirror step.
        if (nextCoord == lastPosition && moveDeltaSinceLastMove < 5)
        {
            Debug.Log("Trying to move to the last spot, no gonna do it.");
            return;
        }
        else
        {
            moveDeltaSinceLastMove = 0;
        }


        Vector2 nextPos = GameGridUtils.ConvertGridCoordToWorld((int)nextCoord.x, (int)nextCoord.y);
        Vector2 rotateTowardNextMove = path.Count > 0 ? GameGridUtils.ConvertGridCoordToWorld((int)path.Peek().x, (int)path.Peek().y) : nextPos;
        GameObject[] tempNearestCorners = GetSortedCornerObjects(triangle, rotateTowardNextMove);
        GameObject otherMirror = GetOtherMirrorTriangle(triangle);
        Vector2 triPosition = triangle.transform.position;
        Vector2 otherTriPosition = otherMirror.transform.position;

        bool hasStarted = false;

        // Try start rotating
        for (int i = 0; i < tempNearestCorners.Length; i++)
        {
            var tempCorner = tempNearestCorners[i];
            if (IsPivotConnected(tempCorner))
            {
                // Calculate the corner relative to the triangle
                var relativeCornerPivot = (Vector2)(tempCorner.transform.position - triangle.transform.position);
                // Find the position of the corresponding corner on the other mirror
                Collider2D tempOtherCornerCollider = Physics2D.OverlapPoint((Vector2)otherMirror.transform.position + relativeCornerPivot, 1 << LayerMask.NameToLayer(Constants.CORNER_LAYER));
                if (tempOtherCornerCollider != null)
                {
                    GameObject tempOtherCorner = tempOtherCornerCollider.gameObject;
                    if (IsPivotConnected(tempOtherCorner))
                    {
                        // Only the touched mirror's rotation is simulated; the partner reuses the
                        // same angle about its matching corner.
                        float rotationAngle = GetRotationAnlgeForMirrorMove(triangle, nextPos, tempCorner);
                        if (rotationAngle != -1)
                        {
                            lastPosition = GameGridUtils.ConvertWorldToGridCoord(triPosition);
                            TriangleMirrorMoveAction mirrorMoveAction = new TriangleMirrorMoveAction(triangle, triPosition, tempCorner, otherMirror, otherTriPosition, tempOtherCorner);
                            // Only the touched mirror's rotation carries the undo action. The
                            // partner's rotation passes null, so the pair makes a single undo
                            // entry.
                            StartCoroutine(RotateObject(triangle, tempCorner.transform.position, rotationAngle, false, false, triangleMoveTime, mirrorMoveAction));
                            StartCoroutine(RotateObject(otherMirror, tempOtherCorner.transform.position, rotationAngle, false, false, triangleMoveTime, null));
                            hasStarted = true;
                        }
                    }
                }
                else
                {
                    Debug.LogError("Couldn't find other corner for mirror triangle, something is wrong");
                }
            }
        }

        if (!hasStarted)
        {
            path.Clear();
        }
    }

    /// <summary>
    /// Rotates a mirror pair about given pivots with isUndo set, so no win-state slowdown applies
    /// and no action is pushed. The caller supplies the action object, which is passed along but
    /// not recorded.
    /// </summary>
    public void MoveMirrorTriangle(GameObject triangle, GameObject pivot, GameObject otherTriangle, GameObject otherPivot, float rotationAngle, TriangleActionBase moveAction)
    {
        StartCoroutine(RotateObject(triangle, pivot.transform.position, rotationAngle, false, true, triangleMoveTime, moveAction));
        StartCoroutine(RotateObject(otherTriangle, otherPivot.transform.position, rotationAngle, false, true, triangleMoveTime, null));
    }

    /// <summary>
    /// Rolls a triangle, or an attached triangle's whole topmost parent, one step about the given
    /// pivot. Undo calls pass isUndo so the win-state check is skipped and nothing is pushed onto
    /// the stack.
    /// </summary>
    public void MoveTriangleToNextPosition(Vector2 move, GameObject triangle, GameObject pivotObject, TriangleActionBase moveAction, bool isUndo = false)
    {
        Vector2 nextMove = GameGridUtils.ConvertGridCoordToWorld((int)move.x, (int)move.y);
        float rotationAngle = GetRotationAngleForMove(triangle, nextMove, pivotObject);
        bool enteredWinState;
        if (isUndo)
        {
            enteredWinState = false;
        }
        else
        {
            // Outside undo this reads activeTriangle's tag, so activeTriangle must be set;
            // attached groups never count as entering a win state.
            enteredWinState = GameplayController.GPC.CheckIfEnteredWinstate(move) && (activeTriangle.CompareTag(Constants.TAG_ATTACHED_TRIANGLE) == false);
        }
        if (triangle.transform.tag == Constants.TAG_ATTACHED_TRIANGLE)
        {
            Transform parent = TriangleUtils.GetTopmostParent(triangle);
            // Rotating the topmost parent carries every member of the group, using the shorter
            // attached move time.
            StartCoroutine(RotateObject(parent.gameObject, pivotObject.transform.position, rotationAngle, enteredWinState, isUndo, triangleMoveTime * attachedMoveTimeFactor, moveAction));
        }
        else
        {
            StartCoroutine(RotateObject(triangle, pivotObject.transform.position, rotationAngle, enteredWinState, isUndo, triangleMoveTime, moveAction));
        }
    }
    #endregion

    /// <summary>
    /// Ignored when there is nothing to undo or input is disabled, which also covers an undo
    /// already in progress and the shake after an invalid move.
    /// </summary>
    public void UndoLastMove()
    {
        if (previousActions.Count == 0 || !InputWrapper.IsEnabled())
            return;
        StartCoroutine(UndoMoveRoutine());
    }

    /// <summary>
    /// Disables input, then pops and undoes actions back to the most recent touch-began marker,
    /// which is consumed without undoing. Afterwards input returns, and if any move, mirror move or
    /// slide was undone the move count drops by one for the whole gesture.
    /// </summary>
    IEnumerator UndoMoveRoutine()
    {
        InputWrapper.DisableInput();
        bool trianglesHasMoved = false;
        GameObject movedTriangle = null;

        // The first pop normally takes the gesture's closing touch marker, so each undo begins at
        // a gesture boundary.
        TriangleActionBase nextAction = previousActions.Pop();
        while (previousActions.Count > 0 && !(nextAction is TriangleTouchAction && ((TriangleTouchAction)nextAction).isTouchBegan))
        {
            nextAction.UndoAction();
            if (nextAction is TriangleMoveAction || nextAction is TriangleMirrorMoveAction || nextAction is TriangleSlideAction)
            {
                trianglesHasMoved = true;
                movedTriangle = nextAction.triangle;
                // Waits frame by frame while a rotation is running, so the next action is not
                // undone on top of a triangle still in motion.
                while (triangleIsMoving)
                {
                    yield return null;
                }
            }
            if (previousActions.Count > 0)
            {
                nextAction = previousActions.Pop();
            }
        }

        InputWrapper.EnableInput();
        if (trianglesHasMoved)
        {
            EventManager.RaiseEvent(EventManager.Events.TriangleMoveEnd, movedTriangle);
            StatsManager.StatMan.ModifyMoveCount(-1);
            GameObject.FindObjectOfType<AnimationManager>().UpdateMoveCount();
        }
    }

    #region Rotation Coroutine & Helper Functions

    /// <summary>
    /// Animates a rotation about a pivot by angle degrees over rotationTime, one frame at a time.
    /// At the end the object either snaps back to its starting pose or is aligned to the grid and
    /// its action is recorded. It holds triangleIsMoving for the duration and raises
    /// RotateObjectEnd when done.
    /// </summary>
    IEnumerator RotateObject(GameObject activeObject, Vector2 pivotPosition, float angle, bool enteredWinState, bool isUndo, float rotationTime, TriangleActionBase moveAction)
    {
        bool wasInWinState = GameplayController.GPC.CheckIfEnteredWinstate(GameGridUtils.ConvertWorldToGridCoord(activeObject.transform.position));
        Vector3 trianglesOldGridPosition = activeObject.transform.position;
        Quaternion trianglesOldRotation = activeObject.transform.rotation;
        float slowDownTriSpeed = 1f;
        bool leavingWinState = false;
        // The speed factor applies only to normal triangles: undo 0.6, leaving a win state
        // _winStateSpeed, staying in one 1.5, entering one 1.25, otherwise 1. Groups and mirrors
        // always use 1.
        if (activeObject.transform.tag != Constants.TAG_NORMAL_TRIANGLE)
        {
            slowDownTriSpeed = 1f;
        }
        else if (isUndo)
        {
            slowDownTriSpeed = .6f;
        }
        else if (wasInWinState && !(enteredWinState)) //Leaving
        {
            slowDownTriSpeed = _winStateSpeed;
            leavingWinState = true;
        }
        else if (wasInWinState && (enteredWinState))
        {
            slowDownTriSpeed = 1.5f;
            leavingWinState = true;
        }
        else if (enteredWinState) //Entering
        {
            slowDownTriSpeed = 1.25f;
        }
        else
        {
            slowDownTriSpeed = 1f;
        }

        float distance = Vector2.Distance(activeObject.transform.position, touchedWorldPosition);
        Vector2 tri1 = GameGridUtils.ConvertGridCoordToWorld(new Vector2(0, 1));
        Vector2 tri2 = GameGridUtils.ConvertGridCoordToWorld(new Vector2(0, 2));
        // World distance between two vertically adjacent grid cells, used as the unit for "close
        // to the finger".
        float distTwoAdjacentTriangles = Vector2.Distance(tri1, tri2);


        //Slows down triangle if they are close to finger
        float winstatePause = (distance < distTwoAdjacentTriangles * 3) ? winStateMovementDelay * 1.5f : 0;

        //For slow down
        if (winstatePause > 0 || isUndo)
            rotationTime *= slowDownTriSpeed;

        // The factor above is applied only for undo or when the object is within three cell
        // distances of the finger with a positive winStateMovementDelay. With a 0.3 s step, speed
        // 1 and leaving a win state, the step becomes 1.05 s.
        triangleIsMoving = true;
        bool snapBack = false;
        float amountRotated = 0;
        float totalTime = 0.0f;
        while (totalTime < rotationTime)
        {

            TouchPhase touchp = inputWr.GetPhase();
            // Lifting the finger early while leaving a win state aborts the roll if less than
            // _rotationSnapBack degrees have turned. Undo rotations never abort.
            if (touchp == TouchPhase.Canceled)
            {
                if (leavingWinState && !isUndo && Mathf.Abs(amountRotated) < _rotationSnapBack)
                {
                    snapBack = true;
                    break;
                }
            }
            totalTime += Time.deltaTime;
            // Rotates by the difference from the last frame's angle. Lerp clamps its fraction at
            // 1, so the final frame lands on exactly angle and no more.
            float nextAngle = Mathf.Lerp(0, angle, totalTime / rotationTime);
            activeObject.transform.RotateAround(pivotPosition, new Vector3(0, 0, 1), nextAngle - amountRotated);
            amountRotated = nextAngle;
            yield return null;
        }

        // An aborted roll restores the stored position and rotation, and its action is not
        // recorded, so the triangle stays where it was.
        if (snapBack && leavingWinState == true)
        {
            activeObject.transform.position = trianglesOldGridPosition;
            activeObject.transform.rotation = trianglesOldRotation;
        }
        else
        {
            // Rounds the finished position to its grid cell and back to world space, removing
            // drift from the many small rotations.
            Vector2 gridPos = GameGridUtils.ConvertWorldToGridCoord(activeObject.transform.position);
            activeObject.transform.position = GameGridUtils.ConvertGridCoordToWorld(gridPos);

            if (!isUndo && moveAction != null)
                previousActions.Push(moveAction);
        }
        triangleIsMoving = false;
        EventManager.RaiseEvent(EventManager.Events.RotateObjectEnd);
    }

    /// <summary>
    /// Determines if at least two corners have the same position (meaning they are attached and one isn't floating away)
    /// </summary>
    /// <param name="pivotPoint">The pivot from our triangle</param>
    /// <returns></returns>
    private bool IsPivotConnected(Vector2 pivotPoint)
    {
        Collider2D[] corners = Physics2D.OverlapPointAll(pivotPoint, 1 << LayerMask.NameToLayer(Constants.CORNER_LAYER));
        var activeCorners = corners.Where(x => x.gameObject.activeSelf);
        Debug.Log("Count = " + activeCorners.Count());
        return corners.Length > 1;
    }

    /// <summary>
    /// Defers to the corner's CornerTriggerScript; a corner without one throws.
    /// </summary>
    private bool IsPivotConnected(GameObject corner)
    {
        CornerTriggerScript cornerTrigger = corner.GetComponent<CornerTriggerScript>();

        return cornerTrigger.IsConnected();
    }
    #endregion


    /// <summary>
    /// Called when two triangles' sticky sides meet or part. Parting only clears the flag. A
    /// contact is stored for HandleTouchMove or HandleTouchEnd while a drag is in progress, and is
    /// joined immediately when no triangle is being dragged.
    /// </summary>
    public void setStickyTouch(bool touching, GameObject firstTriangle, GameObject secondTriangle)
    {
        touchingSticky = touching;
        if (!touching)
        {
            return;
        }
        // A mirror contact that involves neither the dragged triangle counts as hit by the other
        // mirror; every other contact clears the flag.
        if (activeTriangle != null && firstTriangle != activeTriangle && secondTriangle != activeTriangle)
        {
            stickyHitByOtherMirror = firstTriangle.tag == Constants.TAG_MIRROR_TRIANGLE || secondTriangle.tag == Constants.TAG_MIRROR_TRIANGLE;
        }
        else
        {
            stickyHitByOtherMirror = false;
        }
        // Stores whichever of the two is not the dragged triangle as the partner to join.
        if (firstTriangle == activeTriangle)
        {
            otherStuckTriangle = secondTriangle;
        }
        else
        {
            otherStuckTriangle = firstTriangle;
        }
        if (activeTriangle == null)
        {

            HandleStickyTouching(firstTriangle, secondTriangle);
            touchingSticky = false;
        }
    }

    /// <summary>
    /// Changing all child objects of a game object to a parent. (Logical and some physical) 
    /// </summary>
    /// <param name="triangle">Triangle Game Object that will take it's children away</param>
    /// <param name="parentTriangle">Triangle Game Object that will receive the children.</param>
    private void changeChildrensParent(GameObject triangle, GameObject parentTriangle)
    {
        List<Transform> children = new List<Transform>();
        //We loop from the end because changing the parent causes shifting in indicies.
        for (int i = triangle.transform.childCount; i > 0; i--)
        {
            children.Add(triangle.transform.GetChild(i - 1));
        }
        foreach (Transform child in children)
        {
            child.SetParent(parentTriangle.transform, true);
        }
    }

    /// <summary>
    /// Disables input for 0.4 seconds while the screen-shake animation plays, so no touch lands
    /// during the invalid-move feedback.
    /// </summary>
    private IEnumerator MakeTriangleVibrate(Animator shakeAnimator)
    {
        InputWrapper.DisableInput();
        shakeAnimator.SetBool("shakeScreen", true);
        yield return new WaitForSeconds(.4f);
        shakeAnimator.SetBool("shakeScreen", false);
        InputWrapper.EnableInput();
    }
}
