/*
 * A menu panel whose open state is stored in the Animator's IsOpen parameter. Every frame it
 * copies the saved music and sound flags into each toggle button's Toggled parameter. It lets the
 * panel take clicks only while the base layer is in the Open state.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Scripts.Gameplay;

public class Menu : MonoBehaviour
{
    private Animator _animator;
    private CanvasGroup _canvasGroup;
    public GameObject panel;

    public Animator MusicButtonAnimator;
    public Animator SoundButtonAnimator;


    // Use this for initialization
    void Start() {
    }

    /// <summary>
    /// This uses the animator cached in Awake, so it can only be read or set after Awake has run.
    /// </summary>
    public bool IsOpen
    {
        get { return _animator.GetBool("IsOpen"); }
        set { _animator.SetBool("IsOpen", value); }
    }

    public void OnEnable() {
        EventManager.OnStatsLoaded += SetupButtons;
    }

    public void OnDisable() {
        EventManager.OnStatsLoaded -= SetupButtons;
    }

    public void Awake()
    {
        _animator = GetComponent<Animator>();
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public void SetupButtons() {
        if(StatsManager.StatMan.allSavedStats.music) {
            MusicButtonAnimator.SetBool("Toggled", true);
        }else {
            MusicButtonAnimator.SetBool("Toggled", false);
        }

        if (StatsManager.StatMan.allSavedStats.sounds) {
            SoundButtonAnimator.SetBool("Toggled", true);
        } else {
            SoundButtonAnimator.SetBool("Toggled", false);
        }
    }

    public void Update() {
        SetupButtons();

        // While the menu is animating open or closed, the state is not Open, so the panel stays
        // non-interactive and blocks no raycasts.
        if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Open")) {
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = false;
            return;
        }

        _canvasGroup.blocksRaycasts = _canvasGroup.interactable = true;
    }


}
