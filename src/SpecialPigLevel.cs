/*
 * Scripted level that reacts to triangle moves instead of normal play. Start marks the camera's
 * TriangleController as this special level, and each TriangleMoveEnd event increments moveCount.
 * That count drives sprite swaps over the triangles in three passes and timed coroutines: a
 * background blink at move 8, a slow camera spin at 9 and, at 18, EndLevel, which spins the
 * camera, hides the overlays and raises LevelWon. Update shows a treasure image mirrored from the
 * pointer while input is held after more than four moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Assets.Scripts.Gameplay;

public class SpecialPigLevel : MonoBehaviour {

    public Sprite triangle_pig;
    public Sprite triangle_prophet;
    public Sprite triangle_hobo;

    public Text levelTitle_leveltext;

    public GameObject beachBackground;

    public Camera cam;

    public Animator OinkAnimator;

    int moveCount=0;
    public bool showTreasure = false;

    bool levelComplete = false;

    InputWrapper inputWr;
    Vector3? inputPosition;

    public GameObject treasure_img;

    // Use this for initialization
    void Start () {

        inputWr = new InputWrapper();
        Camera.main.GetComponent<TriangleController>().specialSoloPigLevel = true;
        // The title is fixed text; DisplayLevelTitle writes it again when a level loads, so a
        // loaded level's own title does not replace it.
        levelTitle_leveltext.text = "8-1";
	}

    public void OnEnable()
    {
        EventManager.OnTriangleMoveEnd += HandleTriangleMoveEnd;
        EventManager.OnLevelLoaded += DisplayLevelTitle;
    }

    public void OnDisable()
    {
        EventManager.OnTriangleMoveEnd -= HandleTriangleMoveEnd;
        EventManager.OnLevelLoaded -= DisplayLevelTitle;
    }

    // Update is called once per frame
    void Update () {

        if (!InputWrapper.IsEnabled())
        {
            return;
        }
        // Once won, input is switched off, and the IsEnabled check above then skips all later
        // frames.
        if (GameState.GS.currentGameState == GameState.GameStates.levelwon)
        {
            InputWrapper.DisableInput();
            return;
        }

        var touchPhase = inputWr.GetPhase();
        inputPosition = inputWr.GetPosition(0);

        if (!inputPosition.HasValue)
        {
            touchPhase = TouchPhase.Canceled;
            showTreasure = false;
        }

        Vector2 position;
        if (inputPosition.HasValue)
        {
            position = inputPosition.Value;
            showTreasure = true;
        }
        else
        {
            // With no pointer the frame ends here and the treasure image keeps its current active
            // state.
            return;
        }

        // showTreasure is always true at this point, so the else branch only runs after the level
        // is complete.
        if (showTreasure && !levelComplete)
        {
            if (moveCount > 4)
            {
                treasure_img.SetActive(true);

                // Reflects the pointer's world point through the camera position: with the camera
                // at (0,0) and the pointer at world (3,1), the treasure appears at (-3,-1).
                // Assigning to Vector2 drops z.
                Vector2 touchPos = 2*Camera.main.transform.position - Camera.main.ScreenToWorldPoint(position);

                treasure_img.transform.position = touchPos;

            }
        }
        else
        {
            treasure_img.SetActive(false);
        }
    }

    void DisplayLevelTitle(Level level)
    {
        levelTitle_leveltext.text = "8-1";
    }

    IEnumerator BlinkBackground()
    {

        // Flickers on, off, on over 0.4 s, then leaves the beach background shown for 3 s before
        // hiding it.
        beachBackground.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        beachBackground.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        beachBackground.SetActive(true);
        yield return new WaitForSeconds(3f);
        beachBackground.SetActive(false);
    }

    IEnumerator EndLevel()
    {
        beachBackground.SetActive(true);
        yield return new WaitForSeconds(0.1f);

        List<GameObject> triangleList = Assets.Scripts.Gameplay.GameplayController.GPC.GetAllTrianges(true);
        // The body adds 1, 3 or 7 to i on top of the loop's ++, so i moves in steps of 2, 4 and 8
        // matched by 2°, 4° and 8° turns: 180 steps to 360, 90 to 720 and 270 to 2880, i.e. one
        // turn, one faster turn and six fastest turns, eight in all, over at least 540 waits of
        // 0.01 s.
        for (int i = 0; i < 360*8; i++)
        {
            if (i < 360)
            {
                i += 1;
                cam.transform.Rotate(new Vector3(0,0,1), 2);
                yield return new WaitForSeconds(0.01f);
            }
            else if (i < 720)
            {
                i += 3;
                cam.transform.Rotate(new Vector3(0, 0, 1), 4);
                yield return new WaitForSeconds(0.01f);
            }
            else
            {
                i += 7;
                cam.transform.Rotate(new Vector3(0, 0, 1), 8);
                yield return new WaitForSeconds(0.01f);
            }
        }
        beachBackground.SetActive(false);
        treasure_img.SetActive(false);
        // Set before raising LevelWon so Update hides the treasure from now on.
        levelComplete = true;
        EventManager.RaiseEvent(EventManager.Events.LevelWon);
    }

    IEnumerator SpinSlow() {
        // One degree every 0.05 s, a single full turn over at least 18 s.
        for (int i = 0; i < 360; i++)
        {
            cam.transform.Rotate(new Vector3(0, 0, 1), 1);
            yield return new WaitForSeconds(0.05f);

        }
    }


    IEnumerator SpinFast()
    {
        for (int i = 0; i < 720; i++)
        {
            // The angle grows with i, which advances by 3 per pass (the loop's ++ plus 2), giving
            // 240 passes; the value i·π/180 is handed to Rotate, which takes degrees.
            float radAngle = (Mathf.PI / 180) * i;
            cam.transform.Rotate(new Vector3(0, 0, 1), radAngle);
            yield return new WaitForSeconds(0.01f);
            i += 2;
        }
    }
   
    public void HandleTriangleMoveEnd(GameObject eventObject)
    {
        int ANIMATE_MOVE_COUNT = 4;

        moveCount++;
        List<GameObject> triangleList = Assets.Scripts.Gameplay.GameplayController.GPC.GetAllTrianges(true);

        //change to floor position triangle
        int floor_pos = moveCount % triangleList.Count*3;

        // Example with 4 triangles: moves 1–3 change nothing, 4–7 make triangles 0–3 pigs with a
        // white tint, 8–11 prophets, 12–15 hobos, and later moves change no sprite. The move
        // numbers for the blink, spin and end are fixed and do not depend on the triangle count.
        if(moveCount < ANIMATE_MOVE_COUNT)
        {
            //nothing because it's only the player's 3 pigs the first moves.  
        }
        else if (moveCount >= ANIMATE_MOVE_COUNT && moveCount - ANIMATE_MOVE_COUNT < triangleList.Count)
        {
            // Indexing by moveCount - 4 walks the list from its first element, one triangle per
            // move.
            SpriteRenderer s = triangleList[moveCount - ANIMATE_MOVE_COUNT].GetComponent<SpriteRenderer>();
            
            s.sprite = triangle_pig;           
            s.color = new Color(1, 1, 1);
        }
        else if((moveCount - ANIMATE_MOVE_COUNT) >= triangleList.Count && (moveCount - ANIMATE_MOVE_COUNT) < 2* triangleList.Count)
        {
            int position = (moveCount - ANIMATE_MOVE_COUNT) % triangleList.Count;
            SpriteRenderer s = triangleList[position].GetComponent<SpriteRenderer>();
            s.sprite = triangle_prophet;
        }
        else if ((moveCount - ANIMATE_MOVE_COUNT) < 3 * triangleList.Count)
        {
            int position = (moveCount - ANIMATE_MOVE_COUNT) % triangleList.Count;
            SpriteRenderer s = triangleList[position].GetComponent<SpriteRenderer>();
            s.sprite = triangle_hobo;
        }

        //change floor
        if (moveCount == 8)
        {
            StartCoroutine(BlinkBackground());
        }

        if (moveCount == 9)
        {
            StartCoroutine(SpinSlow());
        }
        if (moveCount == 18)
        {
            StartCoroutine(EndLevel());
        }
    }

    public void MenuButton()
    {
        // In this level both buttons only set the Oink animator trigger.
        OinkAnimator.SetTrigger("Oink");
    }
    public void UndoButton()
    {
        OinkAnimator.SetTrigger("Oink");
    }
    public void Button3D()
    {
    }
    public void SlideButton()
    {
    }
    public void RestartLevel()
    { 
            // Reloading the active scene by name rebuilds this component, so moveCount,
            // levelComplete and any running coroutines start over.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);   
    }
}
