using UnityEngine;
using UnityEngine.UI;

public class Statistics : MonoBehaviour {

    public Text totalTimePlayed;

    public Image timeNode;
    public GameObject levelStatsPanel;

    string time1String;

	// Use this for initialization
	void Start () {
        totalTimePlayed.text = Mathf.Floor(StatsManager.StatMan.GetTotalTimePlayed()).ToString();

        PlotLevelData();



    }

    // Update is called once per frame
    void Update () {
        StatsManager.StatMan.SaveStats();
    }


    void PlotLevelData() {

        RectTransform panelRect = levelStatsPanel.GetComponent<RectTransform>();
        float panelWidth = panelRect.rect.width;

        float panelHeight = panelRect.rect.height;

        float PROPORTION_PANEL = .9f;

        float levelIncrement = panelWidth / Constants.NUM_LEVELS_PER_WORLD;

        Debug.Log("Statistics:: panel's min y: " + panelRect.offsetMin.y);
               
        //the player's world; the tutorials show world 1, as the level selection does
        int world = GameState.GS.WorldNumber == 0 ? 1 : GameState.GS.WorldNumber;

        float maxTime = 0;
        for (int i = 0; i < Constants.NUM_LEVELS_PER_WORLD; i++)
        {            
            float score = StatsManager.StatMan.GetGameplayTime(world, i + 1);
            if (score > maxTime) {
                maxTime = score;
            }
        }

        for (int i = 0; i < Constants.NUM_LEVELS_PER_WORLD; i++)
        {            
            float score = StatsManager.StatMan.GetGameplayTime(world, i + 1);
            /*
             * 
             * float maxTime ^ do x=relativeTime/scoreTime == y =  heightPanel/maxHeight.  normalized score is still 1 so
             * for heighPanel PROP (.9) of the panel needs to go so heightPanel = score * PROP (.9) * panelSize / maxTime.    
                       
             */


            float xOffSet = (panelRect.offsetMin.x + i * levelIncrement);
            float yOffSet = panelRect.offsetMin.y + (maxTime > 0 ? score * panelHeight * PROPORTION_PANEL / maxTime : 0);

            Vector3 pos = new Vector3(xOffSet, yOffSet, 0);

            Image newImage = Instantiate(timeNode, pos, new Quaternion());
            newImage.name = "timeNode" + i;
            newImage.transform.parent = levelStatsPanel.transform;  
           
        }
    }



}
