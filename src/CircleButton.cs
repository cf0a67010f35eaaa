/*
 * Drives a circular UI button through its Animator. Pointer down raises ButtonDown and sets
 * Pressed. Pointer up clears Pressed and, on buttons with toggle set, flips the Toggled bool. The
 * toggle state is kept only in that Animator parameter.
 */
using UnityEngine;
using Assets.Scripts.Gameplay;

/// <summary>
/// controls the behaviour for circular UI buttons - currently only used for toggling sound settings
/// </summary>
public class CircleButton : MonoBehaviour
{

    /// <summary>
    /// indicates if the button can toggle (i.e. has additional states - not normal and pressed. Also includes toggled)
    /// </summary>
    public bool toggle;
    
	void Start () 
    {
        Animator anim = GetComponent<Animator>();
        
	}
	
	void Update () 
    {
	}

    public void PointerDown()
    {
        Animator anim = GetComponent<Animator>();

        EventManager.RaiseEvent(EventManager.Events.ButtonDown);

        anim.SetBool("Pressed", true);
    }

    /// <summary>
    /// unpressed - toggles toggleable buttons
    /// </summary>
    public void PointerUp()
    {
        Animator anim = GetComponent<Animator>();       

        anim.SetBool("Pressed", false);

        ChangeToggle();
    }

    /// <summary>
    /// Reads the current Toggled value from the Animator and writes its opposite, so each release
    /// alternates it.
    /// </summary>
    private void ChangeToggle()
    {
        if (!toggle) { return; }

        Animator anim = GetComponent<Animator>();
        if (anim.GetBool("Toggled"))
        {
            anim.SetBool("Toggled", false);
        }
        else
        {
            anim.SetBool("Toggled", true);
        }

    }
}
