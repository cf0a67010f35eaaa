/*
 * After startDelay, finds the mean position of the direct children and pushes each child that has
 * a Rigidbody2D away from that centre with forcePower, plus a spin of torquePower. It waits
 * delayBetween before each push, so the objects move one after another. RestartLevel reloads scene
 * build index 4.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// dependency on test gameplay scene, which is to be deleted before release
/// </summary>
public class test_physicsWin : MonoBehaviour {

    [Header("Physics win stuff")]
    public float startDelay;
    public float forcePower;
    public float torquePower;
    public float delayBetween;

    void Start()
    {
        StartCoroutine(GoBoom());
    }


	IEnumerator GoBoom () 
	{
        yield return new WaitForSeconds(startDelay);

        Vector3 centerOfObjects = new Vector3();
        foreach (Transform t in transform)
        {
            centerOfObjects += t.position;
        }
        // With no children the mean is not a number, but the loop below then has nothing to push.
        centerOfObjects /= transform.childCount; //  Center of all children    

        foreach (Transform childTrans in transform)
        {
            GameObject child = childTrans.gameObject;
            Rigidbody2D rigidBody = child.GetComponent<Rigidbody2D>();         
            if (rigidBody != null)
            {

                // The wait comes before each push, so even the first body waits delayBetween.
                yield return new WaitForSeconds(delayBetween);
                

                // The force to apply based on the normalized direction of the object from the center of all children
                Vector2 forceDirection = (child.transform.position - centerOfObjects).normalized; 

                rigidBody.AddForce(forceDirection * forcePower, ForceMode2D.Force);

                rigidBody.AddTorque(torquePower);
                
            }
        }
	
	}

    public void RestartLevel()
    {
        SceneManager.LoadScene(4);
    }

}
