/*
 * Starts a level scene by making sure a level is loaded and then running the title flow. Start
 * raises LevelLoaded, and its handler shows a world-level title such as "1-3". Touching the title
 * hides it and raises GameplayStarted, whose handler writes the same label into the in-game text.
 * After GameplayStarted, touches on the title are ignored until the next LevelLoaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OpenSceneScript : MonoBehaviour {

	public Text levelText;
	public bool levelReset;
	public GameObject levelTitleCanvas;
	public Text levelTitle;
	public Text worldTitle;

	public int defaultWorldNumber;	//set from inspector
	public int defaultLevelNumber;

	private bool levelLoading = false;

	public void OnEnable() {
		Assets.Scripts.Gameplay.EventManager.OnLevelLoaded += DisplayLevelTitle;
		Assets.Scripts.Gameplay.EventManager.OnGameplayStarted += GameplayStarted;
	}

	public void OnDisable() {
		Assets.Scripts.Gameplay.EventManager.OnLevelLoaded -= DisplayLevelTitle;
		Assets.Scripts.Gameplay.EventManager.OnGameplayStarted -= GameplayStarted;
	}

	// Use this for initialization
	void Start() {
		// Hides the level editor canvas while the game mode still holds its default enum value.
		if(GameState.GS.gameMode == default(GameState.GameModes)) {
			GameObject levelEditor = GameObject.Find("Canvas_LevelEditor");
			levelEditor.SetActive(false);
		}

		// if level has not been set yet, load default
		if(Assets.Scripts.Gameplay.GameplayState.GPS.Level == null) {
			// Falls back to the default world and level set in the inspector. Their numbers are
			// copied into GameState so both title labels can show them.
			Level level = LevelManager.LoadLevelBinary(defaultLevelNumber, defaultWorldNumber);
			Assets.Scripts.Gameplay.GameplayState.GPS.Level = level;
			GameState.GS.LevelNumber = level.levelNumber;
			GameState.GS.WorldNumber = level.worldNumber;
		}


		// always display title on start now
		bool showTitle = false;

		if (!showTitle) {
			Assets.Scripts.Gameplay.EventManager.RaiseEvent(Assets.Scripts.Gameplay.EventManager.Events.LevelLoaded, Assets.Scripts.Gameplay.GameplayState.GPS.Level);
		}
		else {
			Assets.Scripts.Gameplay.EventManager.RaiseEvent(Assets.Scripts.Gameplay.EventManager.Events.GameplayStarted);
		}
	}

	private void DisplayLevelTitle(Level level) {
		levelLoading = false;
		levelTitle.text = GameState.GS.WorldNumber.ToString() + "-" + GameState.GS.LevelNumber;
		levelTitleCanvas.SetActive(true);
	}

	public void CanvasLevelTitleTouched() {
		if(!levelLoading) {
			levelTitleCanvas.SetActive(false);
			Assets.Scripts.Gameplay.EventManager.RaiseEvent(Assets.Scripts.Gameplay.EventManager.Events.GameplayStarted);
		}
	}

	private void GameplayStarted() {
		levelLoading = true;
		levelText.text = GameState.GS.WorldNumber.ToString() + "-" + GameState.GS.LevelNumber;
	}

}
