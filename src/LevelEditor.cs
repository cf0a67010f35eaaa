using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Assets.Scripts.LevelCreation;

public class LevelEditor : MonoBehaviour {

	//normal triangles
	public Triangle.TRIANGLETYPES activeTriangle;
	public Button activeButton;


	//ui components
	[Header("Normal Triangles")]
	public Button triangleSelectorButton;
	public InputField inputFieldLevelNumber;
	public Text levelStatusText;


	//these sprites are used when creating the level
	public GameObject triangleOutline;
	public Animator triangleAnimator;
	public Sprite regularTriangle, stickyDown, stickyLeft, stickyRight,
	              sticky2Left, sticky2Right, sticky2Down, sticky3,
	              fixedTriangle, fixedStickyLeft, fixedStickyRight, fixedStickyDown,
	              fixedSticky2Left, fixedSticky2Right, fixedSticky2Down, fixedSticky3,
	              merryGoTop, merryGoLeft, merryGoRight, merryGoLeftStickyBottom,
				  merryGoRightStickyBottom, merryGoTopStickyBottom;

	[Header("Warp Triangles")]
	public Sprite warpTriangle;
	public InputField warpInputBox;

	[Header("Special Triangle")]
	public Sprite mirrorTriangle;
	public Sprite moveBombTriangle1, moveBombTriangle2, moveBombTriangle3, moveBombTriangle4;
	public int[,] gameBoard;

	//our current level
	private Level level;
	private bool newLevel;

	private int boardHeight;
	private int boardWidth;
	private Triangle lastCreatedTriangle;

	// instantiate LevelEditor with desired board dimensions
	public LevelEditor(int width, int height) {
		boardWidth = width;
		boardHeight = height;
	}

	// Use this for initialization
	void Start () {
		newLevel = true;
		activeTriangle = Triangle.TRIANGLETYPES.Normal;

		if(GameState.GS.gameMode == GameState.GameModes.editing) {
			//editing existing level
			level = Assets.Scripts.Gameplay.GameplayState.GPS.Level;
		} else {
			//creating a level for the first time
			level = new Level();
			GameState.GS.gameMode = GameState.GameModes.editing;
		}

		CreateGameBoard();
		triangleSelectorButton.transform.Find("Text").GetComponent<Text>().text = "Regular";
		triangleSelectorButton.image.color = Color.green;

		gameBoard = new int[level.gameHeight, level.gameWidth];

		warpInputBox.gameObject.SetActive(false);
	}

	//creates the 2D grid of empty triangles - probably essential for us :)
	public void CreateGameBoard() {
		boardHeight = level.gameHeight;
		boardWidth = level.gameWidth;

		for (int x = 0; x < boardWidth; x++) {

			for (int y = 0; y < boardHeight; y++) { 

				Triangle curTri = level.triangleGrid[x][y];

				/* Rotate the triangle accordingly, We can assume that the (0,0 triangle) always has a top point that is facing up. */
				Quaternion rotationQuat;
				if((x + y) % 2 == 0) {
					rotationQuat = Quaternion.AngleAxis(0, new Vector3(0, 0, 1));
				}
				else {
					rotationQuat = Quaternion.AngleAxis(180, new Vector3(0, 0, 1)); 
				}

				//These two variables hold the Game board center of the current triangle.
				Vector3 worldCoordinate = new Vector3(x - boardWidth / 2, (y - boardHeight / 2) * 1.73205f, 0);

				//Create outlines to help us place regular/sticky/fixed triangles
				GameObject outline = Instantiate(
					triangleOutline,
					worldCoordinate,
					rotationQuat);

				outline.transform.parent = GameObject.Find("Outlines").transform;
				outline.name = "outline" + x + "_" + y;

				//Create the buttons that are used to create and remove triangles
				Button triButton = Instantiate(activeButton, worldCoordinate, rotationQuat);
				triButton.transform.SetParent(GameObject.Find("MainCanvas").transform);
				triButton.name = "button" + x + "_" + y;

				Sprite spriteForTriangleRot = GetSpriteForTriangleType(curTri.triangleType);

				// don't show anything if the triangle type is 'None'
				if (curTri.triangleType == Triangle.TRIANGLETYPES.None) {
					triButton.image.enabled = false;
				} else {
					triButton.image.sprite = spriteForTriangleRot;
				}

				// add listener to each triangle button
				TriangleButton triBut = new TriangleButton(triButton, x, y);
				triButton.onClick.AddListener(() => {
					handleButtonClick(triBut);
				});
			}
		}
	}

	//select a level to edit from a file dialog
	public void OpenFileDialog() {
		newLevel = false;
		UpdateLevelStatusOnScreen();
	}

	//save the current level
	public void SaveLevel() {
		string levelName = inputFieldLevelNumber.text;
		LevelParseResult levelParse = LevelManager.ParseFilename(levelName);

		level.levelNumber = levelParse.LevelNumber;
		level.worldNumber = levelParse.WorldNumber;
		LevelManager.SaveLevelBinary(level);
		newLevel = false;
		UpdateLevelStatusOnScreen();
	}

	//this method handles all button clicks
	public void handleButtonClick(TriangleButton triButton) {

		int x = triButton.x;
		int y = triButton.y;
		Button curButton = triButton.triButton;

		curButton.image.enabled = true;

		if (level.triangleGrid[x][y].triangleType == Triangle.TRIANGLETYPES.None) {

			//if its empty, then we create that triangle
			curButton.image.sprite = GetSpriteForTriangleType(activeTriangle);

			level.triangleGrid[x][y].triangleType = activeTriangle;

			lastCreatedTriangle = level.triangleGrid[x][y];
			// if the newly created triangle is a warp triangle, we need to initialize the warp points list
			if (lastCreatedTriangle.triangleType == Triangle.TRIANGLETYPES.WarpTriangle) {
				Triangle.Point warpPoint = new Triangle.Point {
					x = x,
					y = y
				};
				lastCreatedTriangle.warpPoints = new List<Triangle.Point>();
				lastCreatedTriangle.warpPoints.Add(warpPoint);
			}
			
		} else {

			//more likely, we just remove it
			curButton.image.enabled = false;

			level.triangleGrid[x][y].triangleType = Triangle.TRIANGLETYPES.None;
			lastCreatedTriangle = null;
			// also, disable the warpInputBox if we select a different type of triangle to create
			warpInputBox.gameObject.SetActive(false);
		}
	}


	//helper method - returns a sprite given a triangle type
	private Sprite GetSpriteForTriangleType(Triangle.TRIANGLETYPES triangleType) {

		Sprite spriteForTriangleRot;
		switch (triangleType) {
			case Triangle.TRIANGLETYPES.Normal:
				spriteForTriangleRot = regularTriangle;
				break;

			case Triangle.TRIANGLETYPES.StickyLeft:
				spriteForTriangleRot = stickyLeft;
				break;

			case Triangle.TRIANGLETYPES.StickyRight:
				spriteForTriangleRot = stickyRight;
				break;

			case Triangle.TRIANGLETYPES.StickyBottom:
				spriteForTriangleRot = stickyDown;
				break;

			case Triangle.TRIANGLETYPES.Sticky2Left:
				spriteForTriangleRot = sticky2Left;
				break;

			case Triangle.TRIANGLETYPES.Sticky2Right:
				spriteForTriangleRot = sticky2Right;
				break;

			case Triangle.TRIANGLETYPES.Sticky2Bottom:
				spriteForTriangleRot = sticky2Down;
				break;

			case Triangle.TRIANGLETYPES.Sticky3:
				spriteForTriangleRot = sticky3;
				break;

			case Triangle.TRIANGLETYPES.Fixed:
				spriteForTriangleRot = fixedTriangle;
				break;

			case Triangle.TRIANGLETYPES.FixedStickyLeft:
				spriteForTriangleRot = fixedStickyLeft;
				break;

			case Triangle.TRIANGLETYPES.FixedStickyRight:
				spriteForTriangleRot = fixedStickyRight;
				break;

			case Triangle.TRIANGLETYPES.FixedStickyBottom:
				spriteForTriangleRot = fixedStickyDown;
				break;

			case Triangle.TRIANGLETYPES.FixedSticky2Left:
				spriteForTriangleRot = fixedSticky2Left;
				break;

			case Triangle.TRIANGLETYPES.FixedSticky2Right:
				spriteForTriangleRot = fixedSticky2Right;
				break;

			case Triangle.TRIANGLETYPES.FixedSticky2Bottom:
				spriteForTriangleRot = fixedSticky2Down;
				break;

			case Triangle.TRIANGLETYPES.FixedSticky3:
				spriteForTriangleRot = fixedSticky3;
				break;

			case Triangle.TRIANGLETYPES.MerryGoTop:
				spriteForTriangleRot = merryGoTop;
				break;

			case Triangle.TRIANGLETYPES.MerryGoLeft:
				spriteForTriangleRot = merryGoLeft;
				break;

			case Triangle.TRIANGLETYPES.MerryGoRight:
				spriteForTriangleRot = merryGoRight;
				break;

			case Triangle.TRIANGLETYPES.MerryGoLeftStickyBottom:
				spriteForTriangleRot = merryGoLeftStickyBottom;
				break;
			case Triangle.TRIANGLETYPES.MerryGoRightStickyBottom:
				spriteForTriangleRot = merryGoRightStickyBottom;
				break;
			case Triangle.TRIANGLETYPES.MerryGoTopStickyBottom:
				spriteForTriangleRot = merryGoTopStickyBottom;
				break;
			case Triangle.TRIANGLETYPES.WarpTriangle:
				spriteForTriangleRot = warpTriangle;
				break;
			case Triangle.TRIANGLETYPES.Mirror:
				spriteForTriangleRot = mirrorTriangle;
				break;
			case Triangle.TRIANGLETYPES.MoveBomb1:
				spriteForTriangleRot = moveBombTriangle1;
				break;
			case Triangle.TRIANGLETYPES.MoveBomb2:
				spriteForTriangleRot = moveBombTriangle2;
				break;
			case Triangle.TRIANGLETYPES.MoveBomb3:
				spriteForTriangleRot = moveBombTriangle3;
				break;
			case Triangle.TRIANGLETYPES.MoveBomb4:
				spriteForTriangleRot = moveBombTriangle4;
				break;
			default:
				spriteForTriangleRot = null;
				break;
		}
		return spriteForTriangleRot;
	}

	public void TestLevel() {
		//set the level and levelNumber so that each scene can access the information
		Assets.Scripts.Gameplay.GameplayState.GPS.Level = level;
		GameState.GS.LevelNumber = level.levelNumber;
		GameState.GS.WorldNumber = level.worldNumber;

		//delete our grid, and transition to Level scene
		ClearGrid();
		SceneManager.LoadScene("Gameplay");
	}

	void SetActiveTriangle(Triangle.TRIANGLETYPES triType, string name) {
		activeTriangle = triType;

		triangleSelectorButton.transform.Find("Text").GetComponent<Text>().text = name;
		triangleSelectorButton.image.color = Color.green;
	}

	public void ChangeTriangleType(int enumIndex) {
		
		//use our enum values to give us a triangle type
		string[] allNamesInTriEnum = System.Enum.GetNames(typeof(Triangle.TRIANGLETYPES));
		Triangle.TRIANGLETYPES activeTriangle = (Triangle.TRIANGLETYPES)System.Enum.Parse(typeof(Triangle.TRIANGLETYPES), allNamesInTriEnum[enumIndex]);
		
		SetActiveTriangle(activeTriangle, allNamesInTriEnum[enumIndex]);
	}

	public void SetWarpTriangle() {
		Debug.Log("Setting warp triangle");
		ChangeTriangleType((int)Triangle.TRIANGLETYPES.WarpTriangle);
		warpInputBox.gameObject.SetActive(true);
	}


	public void SaveWarpTrianglePosition() {

		string warpPosition = warpInputBox.text;
		string[] warpCoords = warpPosition.Split(',');
		if (warpCoords.Length != 2) {
			Debug.Log("Bad input on warp position text box");
		} else {
			Triangle.Point warpPoint = new Triangle.Point {
				x = int.Parse(warpCoords[0]),
				y = int.Parse(warpCoords[1])
			};
			lastCreatedTriangle.warpPoints.Add(warpPoint);
		}
		warpInputBox.text = "saved";
	}

	public void FinishedCreatingWarpPoints() {
		warpInputBox.gameObject.SetActive(false);
	}

	public void readFile(string levelNumber) {
		Level loaded = LevelManager.LoadLevelBinary(int.Parse(levelNumber), 1);
		if (loaded == null) {
			return;
		}
		ClearGrid();
		level = loaded;
		CreateGameBoard();
		UpdateLevelStatusOnScreen();
	}

	public void ClearGrid() {
		level = null;

		//delete all our buttons
		for (int x = 0; x < boardWidth; x++) {
			for (int y = 0; y < boardHeight; y++) {

				// delete our cached gameobject
				Destroy(GameObject.Find("button" + x + "_" + y));
				Destroy(GameObject.Find("outline" + x + "_" + y));
			}
		}
	}


	private void UpdateLevelStatusOnScreen() {
		if (newLevel) {
			levelStatusText.text = "NEW LEVEL";
		}
		else {
			levelStatusText.text = "LEVEL " + level.levelNumber;
		}
	}
}
