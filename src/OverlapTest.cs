/*
 * Logs a message every frame in which the object's position lies inside more than one collider on
 * Mask; the two-slot buffer caps the count at 2.
 */
using UnityEngine;

public class OverlapTest : MonoBehaviour 
{
	public LayerMask Mask;
	private  Collider2D[] _hits = new Collider2D[2];

	// Update is called once per frame
	void Update ()
	{
		//If more than 1 other triangle hit is detected, then we have an overlap
		if (Physics2D.OverlapPointNonAlloc(transform.position, _hits, Mask) > 1)
		{
			Debug.Log("Triangles are overlapping");
		}
	}
}
