/*
 * Shows touch diagnostics each frame: the touch count, the first touch's pressure when the device
 * supports it, and a horizontal line whose half-width scales with pressure. Holding an on-screen
 * button instead ramps a simulated pressure every frame and draws the line from that, replacing
 * the status text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PressureTest : MonoBehaviour
{

    private float touchPressure;

    public Text pressureText;
    public Text noPressureText;
    public Text touchCount;

    public LineRenderer lineRenderer;

    public Text buttonPressureText; 

    private bool clickingButton;
    private float tempPress;
	
	void Start () {
        clickingButton = false;

	}
	

	void Update () {

        float maxPress = 6.6f;
        float lineWidth = 600;

        touchCount.text = "TouchCount: " + Input.touchCount.ToString();

        if (Input.touchPressureSupported)
        {
            noPressureText.text = string.Empty;
            touchPressure = Input.touchCount > 0 ? Input.GetTouch(0).pressure : 0f;
            pressureText.text = touchPressure.ToString();

            // Pressure is scaled against maxPress, so a reading of 3.3 gives 0.5 and line
            // endpoints at -300 and 300 about the renderer's origin.
            float normPress = touchPressure / maxPress;

            Vector2 center = lineRenderer.transform.position;

            lineRenderer.SetPosition(0, new Vector2(-(normPress * lineWidth), 0));
            lineRenderer.SetPosition(1, new Vector2(normPress * lineWidth, 0));
        }
        else
        {
            noPressureText.text = "- UNSUPPORTED";
        }

        if (clickingButton)
        {
            noPressureText.text = "temppress: " + tempPress.ToString();
            // Rises by 0.01 per frame while held and is not reset on release, so the next press
            // continues from where the last one stopped.
            tempPress += 0.01f;
            
            float normPress = tempPress / maxPress;

            Vector2 center = lineRenderer.transform.position;

            lineRenderer.SetPosition(0, new Vector2(-(normPress * lineWidth), 0));
            lineRenderer.SetPosition(1, new Vector2(normPress * lineWidth, 0));
        }

	}

    public void ButtonDown()
    {
        clickingButton = true;
        buttonPressureText.text = "clicking";

    }

    public void ButtonUp()
    {
        clickingButton = false;
        buttonPressureText.text = "not clicking";
    }

}
