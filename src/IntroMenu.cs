/*
 * Runs the intro menu: the camera pans between two waypoints while two dot animators show which
 * one is current, and the music and sound buttons mirror the saved stats. Every pan is a
 * CameraUtils.PanCamera coroutine, and when EventManager.OnCameraDonePanning fires after the play
 * button, GameController.GC.ExitIntroMenu takes over. On return from world selection, Start pans
 * from the transition image to waypoint2. A hidden sequence on two buttons loads the zCheaterPage
 * scene.
 */
using Assets.Scripts.Gameplay;
using Assets.Scripts.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroMenu : MonoBehaviour
{

    public Camera cam;
    public Animator introMenuAnimator;
    public Animator musicButtonAnimator;
    public Animator soundsButtonAnimator;
    public Animator Dot1Animator;
    public Animator Dot2Animator;
    public AnimationCurve cameraPanShortCurve;
    public AnimationCurve cameraPanLongCurve;
    public AnimationCurve cameraDefaultSwipeCurve;
    public GameObject introTransitionImage;
    public GameObject waypoint1;
    public GameObject waypoint2;
    public float timeToLoadScreen;
    public float timeDefaultSwipePan;
    /// <summary>
    /// Set only by playGameButClicked, so pans that end before the play press do not leave the
    /// menu.
    /// </summary>
    private bool _exitingIntroMenu;
    private bool _cameraPanning;


    /// <summary>
    /// Either 1 or 2, the waypoint the camera was last sent to; starts at 2 with the second dot
    /// lit.
    /// </summary>
    private int _currentWaypoint;



    /// <summary>
    /// Progress through the hidden sequence: button 1, 2, 2, 1, then a press of button 2 at count 5
    /// loads the scene. Any wrong press resets to 1 without counting itself, so pressing button 1
    /// at count 2 needs a fresh button 1.
    /// </summary>
    private int cheatButCount = 1;

    void Start()
    {
        _currentWaypoint = 2;

        Dot1Animator.SetBool("White", false);
        Dot2Animator.SetBool("White", true);

        if (GameState.GS.previousGameState == GameState.GameStates.worldSelection)
        {
            introTransitionImage.SetActive(true);

            var cameraPos = GetWaypointPosition(waypoint2);
            // The camera jumps to the transition image first, then pans to waypoint2 over
            // timeToLoadScreen.
            cam.transform.position = GetWaypointPosition(introTransitionImage);
            StartCoroutine(CameraUtils.PanCamera(cam, cameraPos, timeToLoadScreen, cameraPanLongCurve));

        }

    }

    public void OnEnable()
    {
        // Paired with the removals in OnDisable so that a disabled menu gets no camera or stats
        // events.
        EventManager.OnCameraDonePanning += CameraDonePanning;
        EventManager.OnStatsLoaded += SetupToggleButtons;
    }

    public void OnDisable()
    {
        EventManager.OnCameraDonePanning -= CameraDonePanning;
        EventManager.OnStatsLoaded -= SetupToggleButtons;
    }

    private void Update()
    {
        SetupToggleButtons();
    }

    public void SetupToggleButtons()
    {
        // Each button's Toggled parameter just copies the saved flag; this runs on stats load and
        // every frame from Update.
        if (StatsManager.StatMan.allSavedStats.music)
        {
            musicButtonAnimator.SetBool("Toggled", true);
        }   
        else
        {
            musicButtonAnimator.SetBool("Toggled", false);
        }
        if (StatsManager.StatMan.allSavedStats.sounds)
        {
            soundsButtonAnimator.SetBool("Toggled", true);
        }
        else
        {
            soundsButtonAnimator.SetBool("Toggled", false);
        }
    }

    private void CameraDonePanning()
    {
        // Called for every finished pan, including swipes; only after the play press does it hand
        // off.
        if (_exitingIntroMenu)
        {
            GameController.GC.ExitIntroMenu();
        }
    }

    private Vector3 GetWaypointPosition(GameObject waypoint)
    {
        var pos = waypoint.transform.position;
        // Takes z from the camera, so a pan to a waypoint changes only x and y.
        return new Vector3(pos.x, waypoint.transform.position.y, cam.transform.position.z);
    }

    public void MovePanel(bool forward)
    {
        // Forward always pans to waypoint2 and back always to waypoint1; the index and dots change
        // only when the camera was at the other waypoint, otherwise the pan just re-centres it.
        if (forward)
        {
            if (_currentWaypoint == 1)
            {
                var cameraPos = GetWaypointPosition(waypoint2);
                StartCoroutine(CameraUtils.PanCamera(cam, cameraPos, timeDefaultSwipePan, cameraDefaultSwipeCurve));
                _currentWaypoint = 2;
                Dot1Animator.SetBool("White", false);
                Dot2Animator.SetBool("White", true);
            }
            else
            {
                var cameraPos = GetWaypointPosition(waypoint2);
                StartCoroutine(CameraUtils.PanCamera(cam, cameraPos, timeDefaultSwipePan, cameraDefaultSwipeCurve));
            }
        }
        else if (!forward)
        {
            if (_currentWaypoint == 2)
            {
                var cameraPos = GetWaypointPosition(waypoint1);
                StartCoroutine(CameraUtils.PanCamera(cam, cameraPos, timeDefaultSwipePan, cameraDefaultSwipeCurve));
                _currentWaypoint = 1;
                Dot2Animator.SetBool("White", false);
                Dot1Animator.SetBool("White", true);
            }
            else
            {
                var cameraPos = GetWaypointPosition(waypoint1);
                StartCoroutine(CameraUtils.PanCamera(cam, cameraPos, timeDefaultSwipePan, cameraDefaultSwipeCurve));
            }
        }
    }




    public void CheaterButton1Clicked()
    {
        if( cheatButCount == 1 )
        {
            cheatButCount++;
        }
        else if( cheatButCount == 4 )
        {
            cheatButCount++;
        }
        else
        {
            cheatButCount = 1;
        }
    }

    public void CheaterButton2Clicked()
    {
        if (cheatButCount == 2)
        {
            cheatButCount++;
        }
        else if (cheatButCount == 3)
        {
            cheatButCount++;
        }
        else if (cheatButCount == 5)
        {
            SceneManager.LoadScene("zCheaterPage");
        }
        else
        {
            cheatButCount = 1;
        }

    }

    public void playGameButClicked()
    {
        // Presses within the first half second since the game started are ignored.
        if (Time.time < .5f)
        {
            return;
        }
        _exitingIntroMenu = true;
        Dot1Animator.SetTrigger("fadeOut");
        Dot2Animator.SetTrigger("fadeOut");


        // With a farthest world of 0, WorldNumber is set to 0 and the menu fades in; otherwise the
        // camera pans to the transition image showing a loading label.
        if (StatsManager.StatMan.GetFarthestWorld() == 0)
        {
            GameState.GS.WorldNumber = 0;
            introMenuAnimator.SetTrigger("fadeIn");

        }
        else
        {
            introTransitionImage.SetActive(true);
            introTransitionImage.GetComponentInChildren<Text>().text = "载入...";
            StartCoroutine(CameraUtils.PanCamera(cam, introTransitionImage.transform.position, timeToLoadScreen, cameraPanLongCurve));

        }

    }

    public void ReviewButtonClicked()
    {
        // Skipped in the editor so that testing the button opens no URL.
        if (!Application.isEditor)
        {
            Application.OpenURL(Constants.ANDROID_APPID);
        }
    }

    public void StatsButtonClicked()
    {
        SceneManager.LoadScene("StatsPage");
    }

}
