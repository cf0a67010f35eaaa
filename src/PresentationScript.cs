using System.Collections.Generic;
using UnityEngine;

public class PresentationScript : MonoBehaviour {

    public GameObject movie1;
    public GameObject movie2;
    int i = 0;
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
        switch(i)
        {
            case 0:
                Show(i);
                break;
            case 1:
                Show(i);
                break;
            case 2:
                Show(i);
                break;
            case 3:
                Show(i);
                break;
            case 4:
                i = 4;
                break;
            case 5:
                i = 4;
                break;
            case 6:
                i = 4;
                break;
        }

        i++;
    }

    void Show(int j)
    {
        allStuff[j].SetActive(true);
    }

    void Hide(int j)
    {
        allStuff[j].SetActive(false);
    }
}
