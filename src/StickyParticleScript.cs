/*
 * Pauses this object's particle emission while a collider on the triangle layer is inside its 2D
 * trigger and resumes it when that collider leaves.
 */
using UnityEngine;


public class StickyParticleScript : MonoBehaviour {


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	void OnTriggerEnter2D(Collider2D other)
	{
        if (other.gameObject.layer == LayerMask.NameToLayer(Constants.TRIANGLE_LAYER))
        {
            var em = GetComponent<ParticleSystem>().emission;
            em.enabled = false;
        }
	}
        
    
    void OnTriggerExit2D(Collider2D other)
    {
        // No count of overlapping triangles is kept, so the first one to leave turns emission back
        // on.
        if (other.gameObject.layer == LayerMask.NameToLayer(Constants.TRIANGLE_LAYER))
        {
            var em = GetComponent<ParticleSystem>().emission;
            em.enabled = true;
        }
    } 

}
