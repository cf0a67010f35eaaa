using UnityEngine;
using Assets.Scripts.Tools;

public class GridPositionScript : MonoBehaviour {

	//the x and y coordinate on the grid
	public float gridX;
	public float gridY;

	//in terms of our node here
	public int nodeNumber;

	// Use this for initialization
	void Start () {

		Vector2 gridCoord = GameGridUtils.ConvertWorldToGridCoord(transform.position);
		gridX = gridCoord.x;
		gridY = gridCoord.y;

		//set the node number here - as the number formatted as int(gridX + gridY * 20)
		nodeNumber = (int)(gridX + (gridY * 20f));
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
