using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Level {

	public int levelNumber;//also the index in the levels list that the level belongs to also, this should never be 0. Use it to index the worldgrids list
	public int worldNumber;//make this zero out of thought to use for indexing the worldGrids list
	public int gameWidth;//how many cells does this world have
	public int gameHeight;
	public int[,] winConfiguration;
	public int numStepsToWin1;
	public int numStepsToWin2;
	public int numStepsToWin3;
	public List<List<Triangle>> triangleGrid = new List<List<Triangle>>();
	public Level ()
	{	//eveytime a level gets built, it should be the default size set here
		gameHeight = 20;
		gameWidth = 20;
		//the list is built this way so that when we need to use it we can just do it like Grid[97,7]
		//to access that info
		winConfiguration = new int[gameWidth, gameHeight];
		for(int i = 0; i < gameWidth; i++){
			List<Triangle> tempGrid = new List<Triangle>();
			for(int j = 0; j < gameHeight; j++){
				tempGrid.Add(new Triangle(i, j, Triangle.TRIANGLETYPES.None));
			}
			triangleGrid.Add(tempGrid);
		}		
	}
}
