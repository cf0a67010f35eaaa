/*
 * Pressing the space key reveals the entries of allStuff one at a time, starting at index 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class PresentationScript : MonoBehaviour {

    public GameObject movie1;
    public GameObject movie2;
    int nextIndex = 0;
    public List<GameObject> allStuff = new List<GameObject>();
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown("space"))
        {
            Buttonpress();
        }
	}

    void Buttonpress()
    {
        // Presses one to four show indices 0 to 3. From then on, index 4 is reset to 4 and
        // incremented to 5. Index 5 is also reset to 4 and becomes 5 again. So later presses show
        // nothing more.
        switch(nextIndex)
        {
            case 0:
                Show(nextIndex);
                break;
            case 1:
                Show(nextIndex);
                break;
            case 2:
                Show(nextIndex);
                break;
            case 3:
                Show(nextIndex);
                break;
            case 4:
                nextIndex = 4;
                break;
            case 5:
                nextIndex = 4;
                break;
            case 6:
                nextIndex = 4;
                break;
        }

        nextIndex++;
    }

    void Show(int index)
    {
        // allStuff needs at least four entries, or the fourth press throws
        // ArgumentOutOfRangeException.
        allStuff[index].SetActive(true);
    }

    void Hide(int index)
    {
        allStuff[index].SetActive(false);
    }
}
