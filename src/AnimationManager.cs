/*
 * Drives the game's UI and triangle animations in response to EventManager events, subscribing its
 * handlers in OnEnable and removing them in OnDisable. Other code registers triangle animators
 * into three lists that are created in Start. MakeTrianglesAppear fades the newly added triangles
 * in one at a time, then fades in the win-state triangles together, then raises
 * TrianglesCreatedFinished. The 2D/3D switch coroutines turn off input through InputWrapper's
 * static flag and call GameplayController steps in a fixed order, with waits timed by animation
 * clip lengths. They turn input back on at the end, except on world 4 level 16, where a first-time
 * cube sequence runs instead.
 */
using Assets.Scripts.Gameplay;
using Assets.Scripts.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimationManager : MonoBehaviour
{
    public GameObject canvas_Tutorials_WorldSpace;
    public GameObject canvas_Tutorials_ScreenSpace;
    public GameObject canvas_UI_Overlay;

    public Animator TutorialAnimator_WorldSpace;
    public Animator TutorialAnimator_ScreenSpace;

    public Animator GameplayTriangleAnimator;
    public Animator UIOverlayAnimator;
    public Animator LevelWonAnimator;
    public Animator CubeLightAnimator;
    public Animator SwitchTo3DButtonAnimator;
    public Animator SwitchToSlideAnimator;
    public Animator FadeOverlayAnimator;
    public Animator SlideModeSignAnimator;
    public Animator FirstTimeCubeAnimator;

    public AnimationClip CubeFaceBlendAnimationClip;
    public AnimationClip FadeOverlay_FadeInClip;
    public AnimationClip Camera3DInactiveClip;
    public AnimationClip Camera3DActiveClip;
    public AnimationClip FirstTimeCubeClip;

    public GameObject SwitchTo3DButton;
    public GameObject SwitchToSlideButton;
    public GameObject SlideLines;

    public Text MoveCounter;

    public Canvas FlashCanvas;

    [Header("Animation Timers")]
    public float delayBeforeShowWinState;
    public float delayBetweenTriAppearance; //delay between when each triangle starts its animation once this coroutine has started
    public float delayAfterShowWinState;
    public float delayAfter3DShow2DButton = 2f;
    /// <summary>
    /// Holds the animators of triangles registered with isNew true; only these are faded in by
    /// triangleAppearance. It is cleared when switching to 3D.
    /// </summary>
    List<Animator> startGameplayAnimators;
    /// <summary>
    /// Filled by both AddTriangleAnimator overloads and cleared at the start of every 2D/3D switch,
    /// so after a switch it holds only animators registered later.
    /// </summary>
    List<Animator> gameplayTriangleAnimators; //list containing triangle animators for each "play" triangle
    /// <summary>
    /// Never cleared here; entries may be null and are skipped when the win-state triangles fade
    /// in.
    /// </summary>
    List<Animator> winStateTriangleAnimators; //list containing triangle animators for each "win" triangle

    /// <summary>
    /// Button component of SwitchTo3DButton, cached in Start; the show, hide, enable and disable
    /// methods toggle its interactable flag.
    /// </summary>
    private Button _switchTo3DButton;
    /// <summary>
    /// Returns the live list rather than a copy, so callers see later additions and removals and
    /// can change it.
    /// </summary>
    public List<Animator> TriangleAnimators
    {
        get { return gameplayTriangleAnimators; }
    }

    /// <summary>
    /// Every handler added here is removed in OnDisable, so the two lists must stay paired or a
    /// disabled object would keep receiving callbacks.
    /// </summary>
    public void OnEnable()
    {
        EventManager.OnLevelLoaded += DisplayLevelTitle;
        EventManager.OnGameplayStarted += GameplayStarted;
        EventManager.OnShowWinScreen += ShowScore;
        EventManager.OnWinScreenLoaded += ShowNextLevelDialog;
        EventManager.OnLevelWon += HandleLevelWon;
        EventManager.OnCanSwitchTo3D += Show3DButton;
        EventManager.OnCannotSwitchTo3D += Hide3DButton;
        EventManager.OnCanSlide += ShowSlideButton;
        EventManager.OnCannotSlide += HideSlideButton;
        EventManager.OnSwitchTo2DStart += SwitchTo2D;
        EventManager.OnSwitchTo3DStart += SwitchTo3D;
        EventManager.OnSwitchToSlide += SwitchToSlide;
        EventManager.OnSwitchToRotate += SwitchToRotate;
        EventManager.OnMoveToNextLevel += BeginMoveToNextLevel;
        EventManager.OnTriangleMoveEnd += HandleTriangleMoveEnd;
        EventManager.OnInvalidMove += ShakeScreen;
        EventManager.OnInvalidMoveEnd += ShakeScreenEnd;
        EventManager.OnTriangleMoved += UpdateMoveCount;
    }

    public void OnDisable()
    {
        EventManager.OnLevelLoaded -= DisplayLevelTitle;
        EventManager.OnGameplayStarted -= GameplayStarted;
        EventManager.OnShowWinScreen -= ShowScore;
        EventManager.OnWinScreenLoaded -= ShowNextLevelDialog;
        EventManager.OnLevelWon -= HandleLevelWon;
        EventManager.OnCannotSwitchTo3D -= Hide3DButton;
        EventManager.OnCanSwitchTo3D -= Show3DButton;
        EventManager.OnCanSlide -= ShowSlideButton;
        EventManager.OnCannotSlide -= HideSlideButton;
        EventManager.OnSwitchTo2DStart -= SwitchTo2D;
        EventManager.OnSwitchTo3DStart -= SwitchTo3D;
        EventManager.OnSwitchToSlide -= SwitchToSlide;
        EventManager.OnSwitchToRotate -= SwitchToRotate;
        EventManager.OnMoveToNextLevel -= BeginMoveToNextLevel;
        EventManager.OnTriangleMoveEnd -= HandleTriangleMoveEnd;
        EventManager.OnInvalidMove -= ShakeScreen;
        EventManager.OnInvalidMoveEnd -= ShakeScreenEnd;
        EventManager.OnTriangleMoved -= UpdateMoveCount;
    }

    /// <summary>
    /// Adding animators before Start runs would hit null lists. CameraIs2D is set to true to match
    /// the starting mode.
    /// </summary>
    public void Start()
    {
        gameplayTriangleAnimators = new List<Animator>();
        winStateTriangleAnimators = new List<Animator>();
        startGameplayAnimators = new List<Animator>();
        CameraUtils.CameraIs2D = true;
        _switchTo3DButton = SwitchTo3DButton.GetComponent<Button>();
    }


    #region EventHandlers

    private void DisplayLevelTitle(Level level)
    {
        
    }

    /// <summary>
    /// Slides the overlay buttons in, then starts at most one tutorial chosen by world and level,
    /// since the world/level pairs are distinct. A LevelNumber of 0 is treated as 1, so world 0
    /// with level 0 still shows the move-triangle tutorial.
    /// </summary>
    private void GameplayStarted()
    {
        UIOverlayAnimator.SetBool("ButtonsEnter", true);

        int levelnumber;

        if (GameState.GS.LevelNumber == 0)
            levelnumber = 1;
        else
            levelnumber = GameState.GS.LevelNumber;

        int worlduNumer = GameState.GS.WorldNumber;

        if (worlduNumer == 0 && levelnumber == 1)
        {
            canvas_Tutorials_WorldSpace.SetActive(true);
            TutorialAnimator_WorldSpace.SetBool("StartTutorial_MoveTriangle", true);
        }
        if (worlduNumer == 1 && levelnumber == 1) //undo arrow tutorial
        {
            canvas_Tutorials_ScreenSpace.SetActive(true);
            TutorialAnimator_ScreenSpace.SetTrigger("undoButton");

        }
        if (worlduNumer == 1 && levelnumber == 2) //menu button tutorial
        {
            canvas_Tutorials_ScreenSpace.SetActive(true);
            TutorialAnimator_ScreenSpace.SetTrigger("menuButton");
        }
        if (worlduNumer == 1 && levelnumber == 3) //change triangle speed button
        {
            canvas_Tutorials_ScreenSpace.SetActive(true);
            TutorialAnimator_ScreenSpace.SetTrigger("changeTriangleSpeed");
        }
        // World 2 level 1 reuses the undo-button trigger from world 1 level 1.
        if (worlduNumer == 2 && levelnumber == 1)
        {
            canvas_Tutorials_ScreenSpace.SetActive(true);
            TutorialAnimator_ScreenSpace.SetTrigger("undoButton");
        }
        if (worlduNumer == 5 && levelnumber == 3) //slide mode tutorial
        {
            canvas_Tutorials_ScreenSpace.SetActive(true);
            TutorialAnimator_ScreenSpace.SetTrigger("slideModeButton");
        }
    }

    /// <summary>
    /// Hides both mode buttons and stops the overlay canvas from catching raycasts, so its buttons
    /// cannot be pressed while the win sequence plays, then slides the overlay buttons out.
    /// </summary>
    private void HandleLevelWon()
    {
        Hide3DButton();
        HideSlideButton();

        canvas_UI_Overlay.GetComponent<CanvasGroup>().blocksRaycasts = false;

        UIOverlayAnimator.SetBool("ButtonsEnter", false);
    }

    /// <summary>
    /// Puts the slide button in its non-rotate state, lights the slide-mode sign and grows the
    /// slide lines outward.
    /// </summary>
    private void SwitchToSlide()
    {
        SwitchToSlideAnimator.SetBool("Hidden", false);
        SwitchToSlideAnimator.SetBool("Rotate", false);
        SlideModeSignAnimator.SetBool("slideMode", true);

        StartCoroutine(ShowSlideLines());
    }

    /// <summary>
    /// Centres the lines on the main camera's x. It then widens every child LineRenderer
    /// symmetrically from -i to i, with i at 0, 40, …, 480, for 13 steps and at least one frame per
    /// step.
    /// </summary>
    private IEnumerator ShowSlideLines()
    {
        SlideLines.SetActive(true);
        int maxX = 500;

        // Keep Y at 0 and X appropriately to extend the height of the Slide Lines.
        var pos = SlideLines.transform.position;
        pos.x = UnityEngine.Camera.main.transform.position.x;
        SlideLines.transform.position = pos;

        for (int i = 0; i < maxX; i += 40)
        {
            foreach (Transform line in SlideLines.transform)
            {
                // Get each line's LineRenderer component, and call it's SetPositions function
                // to position each line's EndPoints.
                var lineRenderer = line.GetComponent<LineRenderer>();
                var firstPos = new Vector2(-i, 0);
                var secondPos = new Vector2(i, 0);
                lineRenderer.SetPosition(0, firstPos);
                lineRenderer.SetPosition(1, secondPos);
            
            }
            yield return new WaitForSeconds(0.001f);
        }


    }
       /// <summary>
       /// Runs ShowSlideLines in reverse, with half-widths 500, 460, …, 20, then deactivates the
       /// lines.
       /// </summary>
       private IEnumerator HideSlideLine()
    {
        int maxX = 500;
       
        for (int i = maxX; i >= 0; i -= 40)
        {
            foreach (Transform line in SlideLines.transform)
            {
                // Get each line's LineRenderer component, and call it's SetPositions function
                // to position each line's EndPoints.
                var lineRenderer = line.GetComponent<LineRenderer>();
                var firstPos = new Vector2(-i, 0);
                var secondPos = new Vector2(i, 0);
                lineRenderer.SetPosition(0, firstPos);
                lineRenderer.SetPosition(1, secondPos);

            }
            yield return new WaitForSeconds(0.001f);
        }

        SlideLines.SetActive(false);
    }
    /// <summary>
    /// Returns the slide button to its rotate state, turns the sign off and shrinks the lines away.
    /// </summary>
    private void SwitchToRotate()
    {
        SwitchToSlideAnimator.SetBool("Rotate", true);
        SlideModeSignAnimator.SetBool("slideMode", false);
        StartCoroutine(HideSlideLine());
    }

    /// <summary>
    /// On world 4 level 16 this also starts the 3D tutorial and lets the overlay catch raycasts
    /// again. The button itself appears only for worlds above 3.
    /// </summary>
    private void Show3DButton()
    {    
        if(GameState.GS.WorldNumber == 4 & GameState.GS.LevelNumber == 16)
        {
            canvas_Tutorials_ScreenSpace.SetActive(true);
            TutorialAnimator_ScreenSpace.SetTrigger("show3dBut");
            canvas_UI_Overlay.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }

        if (GameState.GS.WorldNumber > 3)
        {
            SwitchTo3DButton.SetActive(true);
            _switchTo3DButton.interactable = true;
            SwitchTo3DButtonAnimator.SetBool("Hidden", false);
        }
    }


    /// <summary>
    /// Does nothing until Show3DButton has activated the button object. This method never
    /// deactivates it and only animates it to hidden.
    /// </summary>
    private void Hide3DButton()
    {
        if (SwitchTo3DButton.activeSelf)
        {
            _switchTo3DButton.interactable = false;
            SwitchTo3DButtonAnimator.SetBool("Hidden", true);
        }
    }

    /// <summary>
    /// These change only the button's interactable flag and leave its visibility animation alone.
    /// </summary>
    public void Disable3DButton()
    {
        _switchTo3DButton.interactable = false;
    }

    public void Enable3DButton()
    {
        _switchTo3DButton.interactable = true;
    }

    private void ShowSlideButton()
    {
        SwitchToSlideButton.SetActive(true);
        SwitchToSlideAnimator.SetBool("Hidden", false);
    }

    /// <summary>
    /// Sets Rotate as well as Hidden and deactivates the slide lines at once instead of animating
    /// them away.
    /// </summary>
    private void HideSlideButton()
    {
        SwitchToSlideAnimator.SetBool("Rotate", true);
        SwitchToSlideAnimator.SetBool("Hidden", true);
        SlideLines.SetActive(false);
    }

    public void SwitchTo3D()
    {
        StartCoroutine(RunSwitchTo3DAnimations());
    }

    /// <summary>
    /// Turns off input, leaves slide mode, clears the triangle lists, lets GameplayController set
    /// up the switch and shrinks the rings. It then waits for the cube-face blend clip plus 0.2 s
    /// (a 1.0 s clip gives 1.2 s) before moving the camera to 3D and lighting the cube.
    /// </summary>
    private IEnumerator RunSwitchTo3DAnimations()
    {
        InputWrapper.DisableInput();
        SwitchTo3DButtonAnimator.SetBool("3D", false);
       
        SwitchToRotate();
        SwitchToSlideAnimator.SetBool("Hidden", true);

        GameplayController.GPC.slideMode = false;
        // Both lists are emptied before HandleSwitchTo3d, so any animators registered from here on
        // start fresh lists.
        gameplayTriangleAnimators.Clear();
        startGameplayAnimators.Clear();
        
        
        GameplayController.GPC.HandleSwitchTo3d();

        // TriggerShrink starts each ring's shrink at once, skipping its StartDelay.
        var rings = FindObjectsOfType<MerryGoRingControl>();
        foreach (var ring in rings)
        {
            ring.TriggerShrink();
        }

        float delay = CubeFaceBlendAnimationClip.length + 0.2f;
        

        yield return new WaitForSeconds(delay);

        GameplayController.GPC.SwitchTo3DCamera();

        CubeLightAnimator.SetBool("IsActive", true);

        // On the first cube level, input stays off and the overlay ignores raycasts while the
        // first-time cube clip plays. That clip is bracketed by start and end events, and then the
        // switch-back-to-2D event is raised.
        if (GameState.GS.WorldNumber == 4 && GameState.GS.LevelNumber == 16)
        {
            InputWrapper.DisableInput();

            canvas_UI_Overlay.GetComponent<CanvasGroup>().blocksRaycasts = false;

            FirstTimeCubeAnimator.SetTrigger("AppearCubeForFirstTime");
            EventManager.RaiseEvent(EventManager.Events.ShowCubeFirstTimeStart);
            yield return new WaitForSeconds(FirstTimeCubeClip.length);
            EventManager.RaiseEvent(EventManager.Events.ShowCubeFirstTimeEnd);
            EventManager.RaiseEvent(EventManager.Events.SwitchTo2DStart);
        }
        else
        {
            InputWrapper.EnableInput();
        }
        
    }

    private void SwitchTo2D()
    {
        StartCoroutine(RunSwitchTo2DAnimations());
    }

    /// <summary>
    /// Turns off input and clears only the gameplay list, leaving startGameplayAnimators as it is.
    /// It flips the button and cube light back, waits for the inactive-camera clip plus 0.3 s, then
    /// switches to 2D. After the blend clip it destroys the cube animation objects.
    /// </summary>
    private IEnumerator RunSwitchTo2DAnimations()
    {
        InputWrapper.DisableInput();
        gameplayTriangleAnimators.Clear();

        GameplayController.GPC.PrepareSwitchTo2d();

        SwitchTo3DButtonAnimator.SetBool("3D", true);
        CubeLightAnimator.SetBool("IsActive", false);
        float delay = Camera3DInactiveClip.length;

        yield return new WaitForSeconds(delay+ .3f);

        GameplayController.GPC.SwitchTo2d();

        yield return new WaitForSeconds(CubeFaceBlendAnimationClip.length);

        GameplayController.GPC.DestroyCubeAnimationObjects();

        // On world 4 level 16 input is not turned back on here; the coroutine only waits 1 s more.
        if (GameState.GS.LevelNumber == 16 && GameState.GS.WorldNumber == 4)
        {
            yield return new WaitForSeconds(1f);
        }
        else
        {
            InputWrapper.EnableInput();
        }
    }

    
    #endregion

    public void BeginMoveToNextLevel()
    {
        LevelWonAnimator.SetBool("nextLevel", true);
    }

    private IEnumerator Show2DButton()
    {
        yield return new WaitForSeconds(delayAfter3DShow2DButton);
    }


    private void ShowScore()
    {
      
    }

    private void ShowNextLevelDialog()
    {
        
    }

    /// <summary>
    /// Resets the moved triangle's touched flag once its move ends.
    /// </summary>
    private void HandleTriangleMoveEnd(GameObject eventObject)
    {
        StopTriangleAnimating(eventObject);
    }

    /// <summary>
    /// Runs on every triangle move and shows StatsManager's current count as text.
    /// </summary>
    public void UpdateMoveCount()
    {
        int count = StatsManager.StatMan.GetCurrentMoveCount();
        MoveCounter.text = count.ToString();
    }

    #region Animation Control

    /// <summary>
    /// Null is ignored. Attached triangles are animated through their topmost parent's Animator, so
    /// the flag is cleared there; other triangles use their own.
    /// </summary>
    private void StopTriangleAnimating(GameObject triangle)
    {
        if (triangle == null) return;
        Animator ani;
        if (triangle.tag == Constants.TAG_ATTACHED_TRIANGLE)
        {
            Transform grandParent = TriangleUtils.GetTopmostParent(triangle);
            ani = grandParent.GetComponent<Animator>();
        }
        else
        {
            ani = triangle.GetComponent<Animator>();
        }
        ani.SetBool("touched", false);
    }

    /// <summary>
    /// Takes the sprite and pose to echo from the image under the topmost parent's center child for
    /// attached triangles, or from the triangle itself otherwise. If the pool returns no Echo
    /// object, no echo is shown.
    /// </summary>
    public void TriggerEchoAnimation(GameObject triangle)
    {
        SpriteRenderer renderer;
        Vector3 pos;
        Quaternion rot;

        if (triangle.tag == Constants.TAG_ATTACHED_TRIANGLE)
        {
            Transform parent = TriangleUtils.GetTopmostParent(triangle);
            Transform center = parent.Find(Constants.ATTACHED_CENTER_NAME);
            Transform img = center.Find(Constants.ATTACHED_IMG_NAME);
            renderer = img.GetComponent<SpriteRenderer>();
            pos = img.position;
            rot = img.rotation;
        }
        else
        {
            renderer = triangle.GetComponent<SpriteRenderer>();
            pos = triangle.transform.position;
            rot = triangle.transform.rotation;
        }

        GameObject echoInstance =
            ObjectPoolManager.OPM.GetPoolObject(ObjectPoolManager.ObjectType.Echo);
        if (echoInstance)
        {
            echoInstance.transform.position = pos;
            echoInstance.transform.rotation = rot;
            echoInstance.GetComponent<MovementEchoScript>().TriggerEcho(renderer);
        }

    }

    
    /// <summary>
    /// The invalidMove flag stays true from OnInvalidMove until OnInvalidMoveEnd.
    /// </summary>
    private void ShakeScreen()
    {
        UIOverlayAnimator.SetBool("invalidMove", true);
    }
    private void ShakeScreenEnd()
    {
       UIOverlayAnimator.SetBool("invalidMove", false);
    }

#endregion

    /// <summary>
    /// Only fires the trigger and does not activate the screen-space tutorial canvas.
    /// </summary>
    public void ShowTutorialDialog()
    {
        TutorialAnimator_ScreenSpace.SetTrigger("touchAndDrag");
    }

    public void MakeTrianglesAppear()
    {
        StartCoroutine(triangleAppearance());
    }

    /// <summary>
    /// Waits one frame, then fires fadeInFast on each new triangle in registration order. Example:
    /// 4 triangles at 0.1 s spacing with delayBeforeShowWinState 0.5 start the win-state fade about
    /// 0.9 s later.
    /// </summary>
    private IEnumerator triangleAppearance()
    {
        yield return null;

        for (int i = 0; i < startGameplayAnimators.Count; i++)
        {
            startGameplayAnimators[i].SetTrigger("fadeInFast");
            yield return new WaitForSeconds(delayBetweenTriAppearance);
        }

        yield return new WaitForSeconds(delayBeforeShowWinState);

        StartCoroutine(makeWinStateTrianglesAppear());


    }

    /// <summary>
    /// After 0.1 s, all non-null win-state animators fade in together; TrianglesCreatedFinished
    /// follows after delayAfterShowWinState.
    /// </summary>
    private IEnumerator makeWinStateTrianglesAppear()
    {
        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < winStateTriangleAnimators.Count; i++)
        {
            if (winStateTriangleAnimators[i] != null)
            {
                winStateTriangleAnimators[i].SetBool("fadeIn", true);
            }
        }

        yield return new WaitForSeconds(delayAfterShowWinState);
        EventManager.RaiseEvent(EventManager.Events.TrianglesCreatedFinished);
    }

    public void AddTriangleAnimator(Animator anim)
    {
        gameplayTriangleAnimators.Add(anim);
    }

    /// <summary>
    /// Every triangle joins the gameplay list, but only new ones are queued for the fade-in.
    /// </summary>
    public void AddTriangleAnimator(GameObject triangle, bool isNew)
    {
        Animator anim = triangle.GetComponent<Animator>();
        gameplayTriangleAnimators.Add(anim);

        if (isNew)
        {
            startGameplayAnimators.Add(anim);
        }
        
    }

    /// <summary>
    /// List.Remove drops only the first matching entry and does nothing if the animator is absent.
    /// </summary>
    public void RemoveTriangleAnimator(Animator anim)
    {
        gameplayTriangleAnimators.Remove(anim);
    }

    /// <summary>
    /// Removes the animator from the gameplay list only; startGameplayAnimators keeps its entry.
    /// </summary>
    public void RemoveTriangleAnimator(GameObject triangle)
    {
        Animator anim = triangle.GetComponent<Animator>();
        RemoveTriangleAnimator(anim);
    }

    /// <summary>
    /// No method here removes or clears win-state animators.
    /// </summary>
    public void AddWinStateAnimator(Animator anim)
    {
        winStateTriangleAnimators.Add(anim);
    }
}
