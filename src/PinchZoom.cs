/*
 * Zooms the camera with a two-finger pinch. It rebuilds each finger's previous position from
 * position minus deltaPosition, then compares the finger distance in the last frame with the
 * distance now. Fingers moving closer make the difference positive, which grows the orthographic
 * size or field of view and zooms out. Spreading the fingers zooms in.
 */
using UnityEngine;

public class PinchZoom : MonoBehaviour 
{
	public Camera cam;
	public float perspectiveZoomSpeed = 0.5f;        // The rate of change of the field of view in perspective mode.
	public float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.

	public void Update()
	{
		if(Input.touchCount == 2)
		{
			// Store both touches.
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);

			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
			
			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
			
			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;


			if (cam.orthographic)
			{
				// change the orthographic size based on the change in distance between the touches.
				cam.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
				
				// Keep the orthographic size between 150 and 180.
				cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, 150.0f, 180.0f);
			}
			else
			{
				// Otherwise change the field of view based on the change in distance between the touches.
				cam.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;
				
				// Clamp the field of view to make sure it's between 0 and 180.
				cam.fieldOfView = Mathf.Clamp(cam.fieldOfView, 0.1f, 179.9f);
			}

		}
	}

}
