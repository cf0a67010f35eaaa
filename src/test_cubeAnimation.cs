/*
 * After startDelay seconds, Invoke calls TriggerAnimation by its string name, setting the
 * StartBlend trigger; renaming that method breaks the call without any compile error.
 */
using UnityEngine;

/// <summary>
/// dependent on test prefab and test scene
/// </summary>
public class test_cubeAnimation : MonoBehaviour {

    private Animator anim;
    public float startDelay = 3;

    void Start()
    {
        anim = GetComponent<Animator>();

        Invoke("TriggerAnimation",startDelay);          
        
    }


	// Update is called once per frame
	void Update () {
	
	}

    public void TriggerAnimation()
    { 
        Debug.Log("triggering animation");

        anim.SetTrigger("StartBlend");
    }


    public void TriggerPop()
    {
        GameObject pop = GameObject.Find("Pop");
        Animator cubeAnim = pop.GetComponent<Animator>();

    }
}
