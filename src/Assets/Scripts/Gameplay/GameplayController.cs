/*
 * Drives a triangle-grid puzzle: it builds the level's triangles, win markers and touch cells from
 * the loaded level, rebuilds an integer occupancy board after each move and compares it with the
 * level's win configuration, and turns groups of six filled cells into 3D cubes and back. Control
 * comes in through the event handlers registered in OnEnable: gameplay start runs CreateTriangles,
 * and each finished move runs HandleTriangleMoveEnd, which raises win, slide or 3D-switch events.
 * The 2D/3D switch methods share the cubePositions and cubeTransforms fields, so they must run in
 * order. CheckForCubes fills cubePositions, and HandleSwitchTo3d builds cubes from it before
 * SwitchTo3DCamera removes the source triangles and clears it. PrepareSwitchTo2d spawns triangles
 * from cubes before SwitchTo2d destroys those cubes. Grid size is set in CreateTriangles, and
 * every board method depends on it having run.
 */
using Assets.Scripts.Gameplay.CubeScripts;
using Assets.Scripts.Gameplay.TriangleScripts;
using Assets.Scripts.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Gameplay
{
    /// <summary>
    /// One instance is kept across scene loads through the static GPC reference; most methods look
    /// up scene objects by name or tag on each call, so those objects must exist in the active
    /// scene.
    /// </summary>
    public class GameplayController : MonoBehaviour 
	{
        /// <summary>
        /// Set by the first instance to wake; any later instance destroys its own GameObject in
        /// Awake.
        /// </summary>
        public static GameplayController GPC;

        /// <summary>
        /// Base grid cells of the cubes found on the board; written by CheckForCubes and
        /// SwitchTo2d, read by HandleSwitchTo3d and emptied by SwitchTo3DCamera.
        /// </summary>
        List<Vector2> cubePositions;
        /// <summary>
        /// 3D cube transforms collected by PrepareSwitchTo2d and destroyed in SwitchTo2d.
        /// </summary>
        List<Transform> cubeTransforms;

        /// <summary>
        /// Grid dimensions are copied from the level in CreateTriangles and stay zero until then,
        /// so any board array built earlier has no cells.
        /// </summary>
        int _gameHeight;
        int _gameWidth;

        /// <summary>
        /// Level whose triangleGrid and winConfiguration drive creation and win checks; replaced
        /// whenever OnLevelLoaded fires.
        /// </summary>
        Level _currentLevel;

        /// <summary>
        /// Flipped by both the rotate and the slide switch events, and forced to false when no
        /// triangle can slide.
        /// </summary>
        public bool slideMode;
        public bool iosSlideMode;

        AnimationManager animationManager;
        AnalyticsUtils analyticsUtils;
        
        [Header("Prefabs")]
        public GameObject echoPrefab;

        public Transform cubePrefab;
        public Transform fixedTriPrefab;

        /// <summary>
        /// Chosen by the parity of the cell in Create3DWinStateTriangles, Up for even x + y and
        /// Down for odd.
        /// </summary>
        public Transform winStateModelPrefabUp;
        public Transform winStateModelPrefabDown;

        /// <summary>
        /// cubeAnimationPrefab is spawned once per cube side, three per cube; cubePopPrefab is the
        /// root those three sides are parented under.
        /// </summary>
        public GameObject cubeAnimationPrefab;
        public GameObject cubePopPrefab;

        [Header("Sprites")]
        public Sprite twoAttachedSprite;
        public Sprite threeAttachedSprite;

        public Sprite twoAttachedBorderSprite;
        public Sprite threeAttachedBorderSprite;

        [Header("Misc")]
        public GameObject winStateTriangle;
        public Material fixedCubeSideMaterial;

        /// <summary>
        /// Added to the 3D point of a grid cell before the ray is cast in
        /// CheckForTriangleTypeAtGridPosition.
        /// </summary>
        public Vector3 cubeRaycastOffset;

        /// <summary>
        /// Two-point line set by CreateSlideLine and collapsed to the origin by DestroySlideLine.
        /// </summary>
        public LineRenderer slideLine;

        /// <summary>
        /// Pop animation roots from both cube animation setups, destroyed together by
        /// DestroyCubeAnimationObjects.
        /// </summary>
        List<GameObject> _cubeAnimationObejcts;
        /// <summary>
        /// Cached by HideAllCubes so ShowAllCubes can reactivate it; GameObject.Find does not
        /// return inactive objects, so the layer could not be found again by name once hidden.
        /// </summary>
        GameObject gameplayCubesLayer;

        public int GameHeight { get { return _gameHeight; } }
        public int GameWidth { get { return _gameWidth; } }

        void Awake()
        {
            // A duplicate removes its whole GameObject, so GPC keeps pointing at the first
            // instance.
            if(GPC != null)
            {
                Destroy(this.gameObject);
            }
            else
            {
                GPC = this;
                DontDestroyOnLoad(this);
            }
        }

        public void Start()
        {
            // Starts from the level held by GameplayState; a later OnLevelLoaded replaces it.
            _currentLevel = GameplayState.GPS.Level;
            analyticsUtils = GameObject.Find(Constants.ANALYTICS_OBJECT_NAME).GetComponent<AnalyticsUtils>();
            _cubeAnimationObejcts = new List<GameObject>();            
        }

        public void OnEnable()
        {
            // Each subscription is paired with a removal in OnDisable, so a disabled controller
            // receives none of these events.
            EventManager.OnLevelLoaded           += this.HandleLevelLoaded;
            EventManager.OnGameplayStarted       += this.HandleGameplayStarted;
            EventManager.OnTriangleMoveEnd       += HandleTriangleMoveEnd;
            // Both mode-switch events call the same toggle, so each one flips slideMode rather
            // than setting a particular mode.
            EventManager.OnSwitchToRotate        += this.SlideModeClicked;
            EventManager.OnSwitchToSlide         += this.SlideModeClicked;
            EventManager.OnShowCubeFirstTimeStart+= this.HideAllCubes;
            EventManager.OnShowCubeFirstTimeEnd  += this.ShowAllCubes;
            
        }

        public void OnDisable()
        {
            EventManager.OnLevelLoaded           -= this.HandleLevelLoaded;
            EventManager.OnGameplayStarted       -= this.HandleGameplayStarted;
            EventManager.OnTriangleMoveEnd       -= HandleTriangleMoveEnd;
            EventManager.OnSwitchToRotate        -= this.SlideModeClicked;
            EventManager.OnSwitchToSlide         -= this.SlideModeClicked;
            EventManager.OnShowCubeFirstTimeStart-= this.HideAllCubes;
            EventManager.OnShowCubeFirstTimeEnd  -= this.ShowAllCubes;
        }

        public void HideAllCubes()
        {
            // Must run before ShowAllCubes, which uses only this cached reference and has no value
            // to use otherwise.
            gameplayCubesLayer = GameObject.Find("GameplayCubes");
            gameplayCubesLayer.SetActive(false);
        }

        public void ShowAllCubes()
        {
            gameplayCubesLayer.SetActive(true);
        }

        public void HandleLevelLoaded(Level level)
        {
            _currentLevel = level;           
        }

        public void HandleGameplayStarted()
        {
            // Looked up before CreateTriangles because triangle creation registers animators on
            // it.
            animationManager = FindObjectOfType<AnimationManager>();
            CreateTriangles();
            Create3DWinStateTriangles();
        }

        public void HandleTriangleMoveEnd(GameObject eventObject)
        {
            // Read from the triangles' positions after the move has finished.
            int[,] boardState = GetGameBoardState();

            bool isWinState = CheckForWinState(boardState);

            // For levels 1 to 3 of world 0, any move that does not reach the win pattern at once
            // is undone and the tutorial dialog is shown. The && operators bind tighter than ||,
            // so the three level tests group as written.
            if((GameState.GS.LevelNumber == 1 && GameState.GS.WorldNumber == 0) || 
                GameState.GS.LevelNumber == 2 && GameState.GS.WorldNumber == 0 ||
                GameState.GS.LevelNumber == 3 && GameState.GS.WorldNumber == 0)
            {
                if (!isWinState)
                {
                    TriangleController triController = FindObjectOfType<TriangleController>();
                    triController.UndoLastMove();

                    AnimationManager animManager = FindObjectOfType<AnimationManager>();
                    animManager.ShowTutorialDialog();
                }
            }

            // A win raises LevelWon; only world 4 level 16 also checks for cubes after winning.
            if (isWinState)
            {
                EventManager.RaiseEvent(EventManager.Events.LevelWon);

                if(this._currentLevel.worldNumber == 4 && _currentLevel.levelNumber == 16)
                {
                    CheckForCubes(boardState);
                }
            }
            else if (!isWinState && _currentLevel.worldNumber >= 5)
            {
                // From world 5 on, every non-winning move re-evaluates 3D switching and sliding.
                // CheckForCubes writes merry-go cells into boardState, which is not used again
                // here.
                CheckForCubes(boardState);

                // When no attached triangle can slide, the CannotSlide event is raised and
                // slideMode is cleared as well.
                if (CanSlide())
                {
                    EventManager.RaiseEvent(EventManager.Events.CanSlide);
                }
                else
                {
                    EventManager.RaiseEvent(EventManager.Events.CannotSlide);
                    slideMode = false;
                }
            }
        }

        public void HandleUndoButtonPress()
        {
            // When InputWrapper reports input disabled, neither the UndoClicked event nor the undo
            // happens.
            if (!InputWrapper.IsEnabled() ) return;

            EventManager.RaiseEvent(EventManager.Events.UndoClicked);

            TriangleController triController = FindObjectOfType<TriangleController>();
            triController.UndoLastMove();
        }
      
        public void PrepareSwitchTo2d()
        {
            // Spawns 2D triangles in each cube's cells and keeps the cube transforms, so
            // SwitchTo2d can destroy them once the reverse animations are set up.
            this.cubeTransforms = CreateTrianglesFromCubes();
            this.animationManager.MakeTrianglesAppear();
        }

        public void SwitchTo2d()
        {
            // The board now includes the triangles spawned by PrepareSwitchTo2d.
            var boardstate = GetGameBoardState();
            cubePositions = GetCubePositionsFrom2D(boardstate);

            for (int i = 0; i < cubePositions.Count; i++)
            {
                CubeInfo tempCubeInfo = GetCubeInfoForCube(cubePositions[i]);
                // Depth counts down from the cube count. With three cubes, the first in row order
                // gets depth 3 (z -15) and the last gets depth 1 (z -5).
                SetupReverseCubeAnimation(tempCubeInfo, cubePositions.Count - i);
            }

            //Destroy the 3D Cubes
            EventManager.RaiseEvent(EventManager.Events.CannotSwitchTo3D);
            CameraUtils.SwitchTo2DCamera();

            // The 3D cubes are removed only after the replacement triangles and their reverse
            // animations exist.
            DestroyCubes(cubeTransforms);

            // CheckForCubes writes merry-go cells into the array it receives, so it gets a copy
            // and boardstate stays unchanged for the win test below.
            CheckForCubes((int[,])boardstate.Clone());

            if(CheckForWinState(boardstate))
            {
                EventManager.RaiseEvent(EventManager.Events.LevelWon);
            }
        }

        public void HandleSwitchTo3d()
        {
            // Relies on cubePositions from the latest CheckForCubes or SwitchTo2d. The 2D
            // triangles must still be present, because GetCubeInfoForCube finds them by physics
            // overlap.
            for (int i = 0; i < cubePositions.Count; i++)
            {
                CubeInfo tempCubeInfo = GetCubeInfoForCube(cubePositions[i]);

                CreateCube(tempCubeInfo, cubePositions);

                SetupCubeAnimation(tempCubeInfo, cubePositions.Count - i);
            }
        }

        public void SwitchTo3DCamera()
        {
            // Triangles covered by cubes are destroyed and dropped from the graph only after
            // HandleSwitchTo3d has read them; the list is then cleared so the next switch starts
            // empty.
            RemoveCubeTrianglesFromBoard(cubePositions);
            cubePositions.Clear();
            //Show our 3D Cubes here!
            CameraUtils.SwitchTo3DCamera();
            DestroyCubeAnimationObjects();
        }

        public bool CanSlide()
        {
            // Merry-go triangles are included, but only attached-tag triangles outside the fixed
            // layer can enable sliding.
            var triangles = GetAllTrianges();
            bool canTriSlide = false;

            for (int i = 0; i < triangles.Count(); i++)
            {
                if (triangles[i].transform.CompareTag(Constants.TAG_ATTACHED_TRIANGLE) && triangles[i].layer != LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER))
                {
                    // A triangle counts only when TriangleUtils finds no attached merry-go for it;
                    // the loop goes on after a match, but the result stays true.
                    if (TriangleUtils.FindAttachedMerryGo(triangles[i]) == null)
                        canTriSlide = true;
                }
            }

            return canTriSlide;
        }
        
        public void SlideModeClicked()
        {
            // Equivalent to negating slideMode.
            if (slideMode)
            {
                slideMode = false;
            }
            else
            {
                slideMode = true;
            }
        }

        /// <summary>
        /// Builds a width x height occupancy array with 1 wherever a triangle sits. A non-merry-go
        /// triangle always marks its cell, while a merry-go marks its cell only where the win
        /// configuration also has 1. A merry-go resting off the target pattern therefore never
        /// creates a mismatch in CheckForWinState.
        /// </summary>
        public int[,] GetGameBoardState()
        {
            List<GameObject> allTriangles = GetAllTrianges(false);

            int[,] gameBoard = new int[_gameWidth, _gameHeight];

            for (int i = 0; i < allTriangles.Count; i++)
            {
                Vector2 triWorldPosition = allTriangles[i].transform.position;
                // The converted position is cast to int, which truncates; a cell outside the array
                // bounds raises IndexOutOfRangeException on the write below.
                Vector2 triGridPosition = GameGridUtils.ConvertWorldToGridCoord(triWorldPosition);
                gameBoard[(int)triGridPosition.x, (int)triGridPosition.y] = 1;
            }
            List<GameObject> merryGos = GetAllMeryGoTriangles();
            for (int i = 0; i < merryGos.Count; i++)
            {
                Vector2 triWorldPosition = merryGos[i].transform.position;
                Vector2 triGridPosition = GameGridUtils.ConvertWorldToGridCoord(triWorldPosition);
                if (_currentLevel.winConfiguration[(int)triGridPosition.x, (int)triGridPosition.y] == 1)
                {
                    gameBoard[(int)triGridPosition.x, (int)triGridPosition.y] = 1;
                }
            }

            return gameBoard;
        }

        public static void printBoard(List<List<Triangle>> gameBoard)
        {
            string text = "Rows: " + gameBoard.Count + " Columns: " + gameBoard[0].Count + "\n";

            for (int row = 0; row < gameBoard.Count; row++)
            {
                text += row + ": ";
                for (int column = 0; column < gameBoard[row].Count; column++)
                {
                    text += gameBoard[row][column].triangleType + " ";
                }
                text += "\n";
            }
        }

        /// <summary>
        /// Records the current layout as the level's target: every non-merry-go triangle marks its
        /// cell, merry-go triangles mark theirs only when tagged as attached, and the level is then
        /// written through LevelManager.SaveLevelBinary.
        /// </summary>
        public void SaveWinConfiguration()
        {
            int[,] winState = new int[_gameWidth, _gameHeight];

            List<GameObject> allTriangles = GetAllTrianges(false);

            for (int i = 0; i < allTriangles.Count; i++)
            {
                Vector2 triWorldPosition = allTriangles[i].transform.position;
                Vector2 triGridPosition = GameGridUtils.ConvertWorldToGridCoord(triWorldPosition);
                winState[(int)triGridPosition.x, (int)triGridPosition.y] = 1;
            }
            List<GameObject> merryGos = GetAllMeryGoTriangles();
            for (int i = 0; i < merryGos.Count; i++)
            {
                Vector2 triWorldPosition = merryGos[i].transform.position;
                Vector2 triGridPosition = GameGridUtils.ConvertWorldToGridCoord(triWorldPosition);

                if (merryGos[i].CompareTag(Constants.TAG_ATTACHED_TRIANGLE))
                {
                    winState[(int)triGridPosition.x, (int)triGridPosition.y] = 1;
                }
            }

            _currentLevel.winConfiguration = winState;

            LevelManager.SaveLevelBinary(_currentLevel);            
        }
        
        /// <summary>
        /// Returns true only when every cell matches the win configuration and that configuration
        /// has at least one 1. A 2x1 board {1,0} against target {1,0} wins, while an empty board
        /// against target {0,0} returns false because hasTris stays false.
        /// </summary>
        bool CheckForWinState(int[,] boardState)
        {
            bool hasTris = false;

            for (int i = 0; i < _gameWidth; i++)
            {
                for (int j = 0; j < _gameHeight; j++)
                {
                    hasTris = _currentLevel.winConfiguration[i, j] == 1 ? true : hasTris;

                    // The first mismatch ends the scan, so hasTris only matters when the loops
                    // complete.
                    if (_currentLevel.winConfiguration[i, j] != boardState[i, j])
                    {
                        return false;
                    }
                }
            }

            if (!hasTris) return false;

            return true;            
        }

        /// <summary>
        /// Takes grid coordinates, not world coordinates; fractional parts are truncated by the
        /// casts.
        /// </summary>
        public bool CheckIfEnteredWinstate(Vector2 currentTriPosition)
        {
            if (_currentLevel.winConfiguration[(int)currentTriPosition.x, (int)currentTriPosition.y] == 1)
            {
                return true;
            }

            return false;
        }

        public void CreateTriangles()
        {
            // Dimensions come from GameplayState's level, but cells are read from _currentLevel,
            // so both must describe a grid at least this large.
            _gameHeight = GameplayState.GPS.Level.gameHeight;
            _gameWidth = GameplayState.GPS.Level.gameWidth;
            // A fresh graph exists before any CreateTriangle call, and each spawned triangle is
            // added to it.
            GameplayState.GPS.Graph = new TriangleScripts.Graph(_gameWidth, _gameHeight);

            for (int i = 0; i < _gameWidth; i++)
            {
                for (int j = 0; j < _gameHeight; j++)
                {
                    Triangle tri = _currentLevel.triangleGrid[i][j];
                    Vector3 spawnPosition = GameGridUtils.ConvertGridCoordToWorld(i, j);
                    Quaternion spawnRotation = GameGridUtils.GetRotationForGridCoord(i, j);

                    if (_currentLevel.winConfiguration[i, j] == 1)
                    {
                        // spawnPosition is changed in place, so on win cells the touch triangle
                        // below is also spawned at z 1.
                        spawnPosition.z = 1;
                        GameObject winStateTri = Instantiate(winStateTriangle, spawnPosition, spawnRotation);
                        Animator anim = winStateTri.GetComponent<Animator>();
                        winStateTri.transform.parent = GameObject.Find(Constants.GAMEPLAY_WINSTATE_TRIANGLES_PARENT).transform;
                        animationManager.AddWinStateAnimator(anim);
                    }
                    // Every cell gets a touch-detection triangle, whether or not it holds a game
                    // triangle.
                    GameObject touchTriPrefab = GetTrianglePrefabForType(Triangle.TRIANGLETYPES.GridTouch);
                    GameObject touchTri = Instantiate(touchTriPrefab, spawnPosition, spawnRotation);
                    touchTri.transform.parent = GameObject.Find("TouchDetectTriangles").transform;

                    if (tri.triangleType != Triangle.TRIANGLETYPES.None)
                    {
                        GameObject gameTriangle = CreateTriangle(i, j, tri.triangleType);

                        // Warp triangles receive each of their target points from the level data
                        // after spawning.
                        if (tri.triangleType == Triangle.TRIANGLETYPES.WarpTriangle)
                        {
                            WarpTriangleScript warpScript = gameTriangle.GetComponent<WarpTriangleScript>();

                            foreach (Triangle.Point warpPoint in tri.warpPoints)
                            {
                                warpScript.AddWarpPosition(warpPoint.x, warpPoint.y);
                            }
                        }
                    }
                }
            }
            CameraUtils.CenterCamera();

            // The level-won canvas is moved to the camera's x and y after CenterCamera and keeps
            // its own z.
            GameObject winStateCanvas = GameObject.Find("Canvas_LevelWon");
            winStateCanvas.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, winStateCanvas.transform.position.z);

            animationManager.MakeTrianglesAppear();
        }

        public GameObject CreateTriangle(int x, int y, Triangle.TRIANGLETYPES triType)
        {
            if (triType == Triangle.TRIANGLETYPES.None) return null;

            Quaternion spawnRotation = GameGridUtils.GetRotationForGridCoord(x, y);
            Vector3 spawnPosition = GameGridUtils.ConvertGridCoordToWorld(x, y);
           
            // Type names containing Merry get the merry-go depth; every other type gets the normal
            // triangle depth.
            if (!triType.ToString().Contains("Merry")) spawnPosition.z = Constants.ZIndexs.NORMAL_TRI_Z;
            else spawnPosition.z = Constants.ZIndexs.MERRY_GO_Z;

            GameObject trianglePrefab = GetTrianglePrefabForType(triType);
            if (trianglePrefab == null)
            {
                Debug.LogError("Unable to find prefab for triangle type: " + triType.ToString());
            }
            GameObject spawnedTri = Instantiate(trianglePrefab, spawnPosition, spawnRotation);
            // Marks the cell occupied, which CheckForFixedAndCreate relies on to skip cells that
            // are already filled.
            GameplayState.GPS.Graph.AddTriangle(x, y);

            spawnedTri.transform.parent = GameObject.Find("GameplayTriangles").transform;

            animationManager.AddTriangleAnimator(spawnedTri,true);

            return spawnedTri;
        }

        /// <summary>
        /// Returns a list of all tri objects currently in the game, includes the merry goes by default!
        /// </summary>
        /// <returns></returns>
        public List<GameObject> GetAllTrianges(bool includeMerryGo = true)
        {
            // Objects are collected only by these tags, so anything without one of them is not
            // returned.
            List<GameObject> allTriangles = new List<GameObject>(GameObject.FindGameObjectsWithTag(Constants.TAG_ATTACHED_TRIANGLE));
            allTriangles.AddRange(GameObject.FindGameObjectsWithTag(Constants.TAG_STUCK_TRIANGLE));
            allTriangles.AddRange(GameObject.FindGameObjectsWithTag(Constants.TAG_NORMAL_TRIANGLE));
            allTriangles.AddRange(GameObject.FindGameObjectsWithTag(Constants.TAG_MIRROR_TRIANGLE));

            if (includeMerryGo)
            {
                allTriangles.AddRange(GameObject.FindGameObjectsWithTag(Constants.TAG_MERRY_GO));
            }

            return allTriangles;
        }

        public List<GameObject> GetAllMeryGoTriangles()
        {
            return GameObject.FindGameObjectsWithTag(Constants.TAG_MERRY_GO).ToList();
        }
      
        public void AddTriangleToGraph(Vector2 trianglePosition)
        {
            // Takes a world position and records the matching cell in the shared graph.
            Vector2 gridPosition = GameGridUtils.ConvertWorldToGridCoord(trianglePosition);
            GameplayState.GPS.Graph.AddTriangle((int)gridPosition.x, (int)gridPosition.y);
        }

        public void RemoveTriangleFromGraph(Vector2 triangleWorldPosition)
        {
            Vector2 gridPosition = GameGridUtils.ConvertWorldToGridCoord(triangleWorldPosition);
            GameplayState.GPS.Graph.RemoveTriangle((int)gridPosition.x, (int)gridPosition.y);
        }

        public GameObject GetTrianglePrefabForType(Triangle.TRIANGLETYPES type)
        {
            // Prefabs are loaded from Resources in this folder by name. Types without a case fall
            // to the default branch, and CreateTriangle logs an error when nothing loads.
            string directoryPath = "Prefabs/Triangles/";
            string triangelPrefabName;
            switch (type)
            {
                case Triangle.TRIANGLETYPES.Normal:
                    triangelPrefabName = "BaseTriangle";
                    break;
                case Triangle.TRIANGLETYPES.StickyLeft:
                    triangelPrefabName = "StickyTriangleLeft";
                    break;
                case Triangle.TRIANGLETYPES.StickyRight:
                    triangelPrefabName = "StickyTriangleRight";
                    break;
                case Triangle.TRIANGLETYPES.StickyBottom:
                    triangelPrefabName = "StickyTriangleBottom";
                    break;
                case Triangle.TRIANGLETYPES.Sticky2Left:
                    triangelPrefabName = "StickyTriangle2Left";
                    break;
                case Triangle.TRIANGLETYPES.Sticky2Right:
                    triangelPrefabName = "StickyTriangle2Right";
                    break;
                case Triangle.TRIANGLETYPES.Sticky2Bottom:
                    triangelPrefabName = "StickyTriangle2Bottom";
                    break;
                case Triangle.TRIANGLETYPES.Sticky3:
                    triangelPrefabName = "StickyTriangle3";
                    break;
                case Triangle.TRIANGLETYPES.Fixed:
                    triangelPrefabName = "FixedTriangle";
                    break;
                case Triangle.TRIANGLETYPES.GridTouch:
                    triangelPrefabName = "GridTouchTriangle";
                    break;
                case Triangle.TRIANGLETYPES.FixedStickyLeft:
                    triangelPrefabName = "FixedStickyTriangleLeft";
                    break;
                case Triangle.TRIANGLETYPES.FixedStickyRight:
                    triangelPrefabName = "FixedStickyTriangleRight";
                    break;
                case Triangle.TRIANGLETYPES.FixedStickyBottom:
                    triangelPrefabName = "FixedStickyTriangleBottom";
                    break;
                case Triangle.TRIANGLETYPES.FixedSticky2Left:
                    triangelPrefabName = "FixedStickyTriangle2Left";
                    break;
                case Triangle.TRIANGLETYPES.FixedSticky2Right:
                    triangelPrefabName = "FixedStickyTriangle2Right";
                    break;
                case Triangle.TRIANGLETYPES.FixedSticky2Bottom:
                    triangelPrefabName = "FixedStickyTriangle2Bottom";
                    break;
                case Triangle.TRIANGLETYPES.FixedSticky3:
                    triangelPrefabName = "FixedStickyTriangle3";
                    break;
                case Triangle.TRIANGLETYPES.MerryGoTop:
                    triangelPrefabName = "MerryGoTop";
                    break;
                case Triangle.TRIANGLETYPES.MerryGoLeft:
                    triangelPrefabName = "MerryGoLeft";
                    break;
                case Triangle.TRIANGLETYPES.MerryGoRight:
                    triangelPrefabName = "MerryGoRight";
                    break;
                case Triangle.TRIANGLETYPES.MerryGoLeftStickyBottom:
                    triangelPrefabName = "MerryGoLeftStickyBottom";
                    break;
                case Triangle.TRIANGLETYPES.MerryGoRightStickyBottom:
                    triangelPrefabName = "MerryGoRightStickyBottom";
                    break;
                case Triangle.TRIANGLETYPES.MerryGoTopStickyBottom:
                    triangelPrefabName = "MerryGoTopStickyBottom";
                    break;
                case Triangle.TRIANGLETYPES.WarpTriangle:
                    triangelPrefabName = "WarpTriangle";
                    break;
                case Triangle.TRIANGLETYPES.Mirror:
                    triangelPrefabName = "MirrorTriangle";
                    break;
                case Triangle.TRIANGLETYPES.MoveBomb1:
                    triangelPrefabName = "MoveBomb1Triangle";
                    break;
                case Triangle.TRIANGLETYPES.MoveBomb2:
                    triangelPrefabName = "MoveBomb2Triangle";
                    break;
                case Triangle.TRIANGLETYPES.MoveBomb3:
                    triangelPrefabName = "MoveBomb3Triangle";
                    break;
                case Triangle.TRIANGLETYPES.MoveBomb4:
                    triangelPrefabName = "MoveBomb4Triangle";
                    break;
                default:
                    triangelPrefabName = String.Empty;
                    break;
            }
            return Resources.Load(directoryPath + triangelPrefabName) as GameObject;
        }

        public Sprite GetSpriteForAttachedTriangles(int count)
        {
            Sprite attachedSprite;
            // A count of 2 picks the two-triangle sprite; any other count, including 1 or 4, gets
            // the three-triangle sprite.
            switch (count)
            {
                case 2:
                    attachedSprite = twoAttachedSprite;
                    break;
                case 3:
                    attachedSprite = threeAttachedSprite;
                    break;
                default:
                    attachedSprite = threeAttachedSprite;
                    break;
            }

            return attachedSprite;
        }

        public Sprite GetBorderSpriteForAttachedTriangles(int count)
        {
            Sprite attachedSprite;
            // Same mapping as GetSpriteForAttachedTriangles, but for border sprites.
            switch (count)
            {
                case 2:
                    attachedSprite = twoAttachedBorderSprite;
                    break;
                case 3:
                    attachedSprite = threeAttachedBorderSprite;
                    break;
                default:
                    attachedSprite = threeAttachedBorderSprite;
                    break;
            }

            return attachedSprite;
        }

        /// <summary>
        /// Places one 3D marker per cell of the win configuration under the 3D win-state parent.
        /// Cell parity picks the prefab and the 2D point converted to 3D, and both cases then get
        /// the same fixed offset.
        /// </summary>
        void Create3DWinStateTriangles()
        {
            Transform winStateParent = GameObject.Find(Constants.GAMEPLAY_3DWINSTATE_TRIANGLES_PARENT).transform;

            for (int m = 0; m < _gameWidth; m++)
            {
                for (int n = 0; n < _gameHeight; n++)
                {
                    if (_currentLevel.winConfiguration[m, n] == 1)
                    {
                        Transform winTri;
                        Quaternion rotation;
                        // For example, cell (3,5) has an even sum and uses winStateModelPrefabUp
                        // at the 3D point of (3,4), while cell (3,4) is odd and uses
                        // winStateModelPrefabDown at the 3D point of (1,4).
                        if ((m + n) % 2 == 0)
                        {
                            Vector3 finalSpawnPosition = CubeUtils.Convert2DCoordTo3D(new Vector2(m, n-1), 0, _gameWidth);

                            finalSpawnPosition -= new Vector3(1.0f, 0.99f, 1.0f);

                            winTri = Instantiate(winStateModelPrefabUp, finalSpawnPosition, Quaternion.identity);
                            rotation = winStateModelPrefabUp.transform.rotation;
                        }
                        else
                        {
                            Vector3 finalSpawnPosition = CubeUtils.Convert2DCoordTo3D(new Vector2(m - 2, n), 0, _gameWidth);

                            finalSpawnPosition -= new Vector3(1.0f, 0.99f, 1.0f);

                            winTri = Instantiate(winStateModelPrefabDown, finalSpawnPosition, Quaternion.identity);
                            rotation = winStateModelPrefabDown.transform.rotation;
                        }

                        winTri.parent = winStateParent;
                        // Instantiated with identity rotation, then given the prefab asset's own
                        // rotation.
                        winTri.rotation = rotation;
                    }
                }
            }
        }

        public void CreateSlideLine(GameObject activeTriangle)
        {
            // The graph returns the slide range as two grid points; elements 0 and 1 become the
            // line's two ends.
            List<Vector2> endPoints = GameplayState.GPS.Graph.FindSlideEndpoints(activeTriangle);
            slideLine.SetPosition(0, GameGridUtils.ConvertGridCoordToWorld(endPoints[0]));
            slideLine.SetPosition(1, GameGridUtils.ConvertGridCoordToWorld(endPoints[1]));
        }

        public void DestroySlideLine()
        {
            // Placing both ends at the origin leaves a zero-length line.
            slideLine.SetPosition(0, new Vector2(0, 0));
            slideLine.SetPosition(1, new Vector2(0, 0));
        }
        
        /// <summary>
        /// Scans rows (y) in the outer loop and columns (x) in the inner loop, so positions come
        /// out ordered by row and then column; that order sets the animation depths in SwitchTo2d
        /// and HandleSwitchTo3d.
        /// </summary>
        public List<Vector2> GetCubePositionsFrom2D(int[,] boardState)
        {
            List<Vector2> cubePositions = new List<Vector2>();

            for (int yPos = 0; yPos < boardState.GetLength(1); yPos++)
            {
                for (int xPos = 0; xPos < boardState.GetLength(0); xPos++)
                {
                    if (IsTriangleBaseOfCube(xPos, yPos, boardState))
                    {
                        cubePositions.Add(new Vector2(xPos, yPos));
                    }
                }
            }

            return cubePositions;
        }

        public CubeInfo GetCubeInfoForCube(Vector2 cubeGridPosition)
        {
            // Positions, objects and base types share one order: triangleTypes[i] belongs to
            // trianglePositions[i].
            CubeInfo cube = new CubeInfo() { cubeBaseGridPosition = cubeGridPosition };

            cube.trianglePositions = GetTrianglePositionsFromCubeGridPosition(cubeGridPosition);

            List<GameObject> triangles = GetTriangleObjectsFromGridPositions(cube.trianglePositions);

            List<Triangle.TriangleBaseType> triangleTypes = new List<Triangle.TriangleBaseType>();

            foreach (var tri in triangles)
            {
                TriangleType typeScript = tri.GetComponent<TriangleType>();
                triangleTypes.Add(typeScript.GetTriangleBaseType());
            }

            cube.triangleTypes = triangleTypes;

            return cube;
        }

        List<GameObject> GetTriangleObjectsFromGridPositions(List<Vector2> triangleGridPositions)
        {
            List<GameObject> triangleObjects = new List<GameObject>();
            // Matches colliders on either the triangle layer or the fixed-triangle layer.
            int layerMask = 1 << LayerMask.NameToLayer(Constants.TRIANGLE_LAYER) | 1 << LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER);
            foreach (var triPosition in triangleGridPositions)
            {
                // The third argument of OverlapPoint is a minimum depth, so colliders with z below
                // -30 are not found.
                Collider2D hit = Physics2D.OverlapPoint(GameGridUtils.ConvertGridCoordToWorld(triPosition), layerMask, -30f);

                if (hit != null)
                {
                    triangleObjects.Add(hit.gameObject);
                }
                else
                {
                    // One missing triangle aborts the whole lookup, so callers must pass only
                    // cells that IsTriangleBaseOfCube confirmed as filled.
                    throw new Exception(string.Format("Missed a triangle at Grid:{0}, World Coord:{1}",
                        triPosition.ToString(), GameGridUtils.ConvertGridCoordToWorld(triPosition).ToString()));
                }
            }

            return triangleObjects;
        }

        /// <summary>
        /// Lists the six cells of a cube in the fixed order (x+1,y), (x+2,y), (x+2,y+1), (x+1,y+1),
        /// (x,y+1), (x,y). For base (3,4) that is (4,4), (5,4), (5,5), (4,5), (3,5), (3,4).
        /// CreateCube's fixed-face checks and the cube animations depend on this index order.
        /// </summary>
        List<Vector2> GetTrianglePositionsFromCubeGridPosition(Vector2 position)
        {
            List<Vector2> trianglePositions = new List<Vector2>();

            trianglePositions.Add(new Vector2((position.x + 1), position.y));
            trianglePositions.Add(new Vector2((position.x + 2), position.y));
            trianglePositions.Add(new Vector2((position.x + 2), position.y + 1));
            trianglePositions.Add(new Vector2((position.x + 1), position.y + 1));
            trianglePositions.Add(new Vector2(position.x, position.y + 1));
            trianglePositions.Add(new Vector2(position.x, position.y));

            return trianglePositions;
        }

        /// <summary>
        /// Clears each cube's six cells from the scene and from the graph after the cubes have been
        /// built from them.
        /// </summary>
        private void RemoveCubeTrianglesFromBoard(List<Vector2> cubePositions)
        {
            foreach (var cubePos in cubePositions)
            {
                List<Vector2> trianglesPositions = GetTrianglePositionsFromCubeGridPosition(cubePos);

                // The graph entry is removed for every cell, even when no collider is hit there.
                foreach (var triPosition in trianglesPositions)
                {
                    int layerMask = 1 << LayerMask.NameToLayer(Constants.TRIANGLE_LAYER) | 1 << LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER);
                    // This lookup uses a depth floor of -20, while
                    // GetTriangleObjectsFromGridPositions uses -30.
                    Collider2D hit = Physics2D.OverlapPoint(GameGridUtils.ConvertGridCoordToWorld(triPosition), layerMask, -20f);

                    if (hit != null)
                    {
                        // An attached triangle is destroyed through its topmost parent, which
                        // takes the whole attached group with it; any other triangle is destroyed
                        // alone.
                        if (hit.gameObject.tag == Constants.TAG_ATTACHED_TRIANGLE)
                        {
                            Transform topParent = TriangleUtils.GetTopmostParent(hit.gameObject);
                            Destroy(topParent.gameObject);
                        }
                        else
                        {
                            Destroy(hit.gameObject);
                        }
                    }

                    //clear Triangles from the Graph
                    RemoveTriangleFromGraph(GameGridUtils.ConvertGridCoordToWorld(triPosition));
                }
            }
        }

        /// <summary>
        /// A cell is a cube base only if it is filled, x + y is odd, and the cube's five other
        /// cells are filled and inside the board. On a 6x6 board, (3,4) qualifies when (4,4),
        /// (5,4), (5,5), (4,5) and (3,5) are all 1. (4,4) never qualifies because its sum is even,
        /// and x = 4 fails because x + 2 = 6 is out of range.
        /// </summary>
        public bool IsTriangleBaseOfCube(int xPos, int yPos, int[,] boardState)
        {
            if (boardState[xPos, yPos] == 1 && (((xPos + yPos) % 2) == 1))
            {
                Stack<Vector2> triPositions = new Stack<Vector2>();
                triPositions.Push(new Vector2((xPos + 1), yPos));
                triPositions.Push(new Vector2((xPos + 2), yPos));
                triPositions.Push(new Vector2((xPos + 2), (yPos + 1)));
                triPositions.Push(new Vector2((xPos + 1), (yPos + 1)));
                triPositions.Push(new Vector2(xPos, (yPos + 1)));

                while (triPositions.Count > 0)
                {
                    Vector2 tempPos = triPositions.Pop();

                    // Every offset is positive, so only the upper bounds need checking.
                    if (tempPos.x < boardState.GetLength(0) && tempPos.y < boardState.GetLength(1))
                    {
                        if (boardState[(int)tempPos.x, (int)tempPos.y] != 1)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Marks every merry-go cell as filled in the caller's array before searching, so
        /// merry-goes count toward cubes. The 3D switch is offered only when at least one cube
        /// exists and no filled cell lies outside every cube.
        /// </summary>
        public void CheckForCubes(int[,] boardState)
        {
            var merryGos = GetAllMeryGoTriangles();
            for(int i = 0; i < merryGos.Count; i++)
            {
                Vector2 triWorldPosition = merryGos[i].transform.position;
                Vector2 triGridPosition = GameGridUtils.ConvertWorldToGridCoord(triWorldPosition);
                boardState[(int)triGridPosition.x, (int)triGridPosition.y] = 1;
            }

            // Overwrites the shared cubePositions that HandleSwitchTo3d reads.
            this.cubePositions = GetCubePositionsFrom2D(boardState);

            if (cubePositions.Count > 0 && IsAllTrianglesPartOfCube(cubePositions, boardState))
            {
                //show 3dButton
                EventManager.RaiseEvent(EventManager.Events.CanSwitchTo3D);
            }
            else
            {
                //hide 3dButton
                EventManager.RaiseEvent(EventManager.Events.CannotSwitchTo3D);
            }
        }

        /// <summary>
        /// Zeroes the six cells of each cube in a copy; any 1 left afterwards is a stray triangle.
        /// Cubes that share cells are handled, since zeroing a cell twice changes nothing. One cube
        /// plus one extra filled cell leaves that cell at 1 and returns false.
        /// </summary>
        bool IsAllTrianglesPartOfCube(List<Vector2> cubePositions, int[,] boardState)
        {
            int[,] cloneState = (int[,])boardState.Clone();

            foreach (var cube in cubePositions)
            {
                int xPos = (int)cube.x;
                int yPos = (int)cube.y;

                Stack<Vector2> triPositions = new Stack<Vector2>();
                triPositions.Push(new Vector2(xPos, yPos));
                triPositions.Push(new Vector2((xPos + 1), yPos));
                triPositions.Push(new Vector2((xPos + 2), yPos));
                triPositions.Push(new Vector2((xPos + 2), (yPos + 1)));
                triPositions.Push(new Vector2((xPos + 1), (yPos + 1)));
                triPositions.Push(new Vector2(xPos, (yPos + 1)));

                while (triPositions.Count > 0)
                {
                    Vector2 tempPos = triPositions.Pop();
                    cloneState[(int)tempPos.x, (int)tempPos.y] = 0;
                }
            }

            for (int i = 0; i < cloneState.GetLength(0); i++)
            {
                for (int j = 0; j < cloneState.GetLength(1); j++)
                {
                    if (cloneState[i, j] != 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Spawns a cube at the 3D point of the base cell under the cubes parent. For each fixed
        /// triangle type, it then paints that side with fixedCubeSideMaterial unless another cube
        /// sits at the offset tested for that index. Face numbers are index + 1, so
        /// triangleTypes[0] maps to face 1.
        /// </summary>
        public void CreateCube(CubeInfo cube, List<Vector2> cubePositions)
        {
            Vector3 finalSpawnPosition = CubeUtils.Convert2DCoordTo3D(cube.cubeBaseGridPosition, 0, _gameWidth);

            Transform spawnedCube = Instantiate(this.cubePrefab, finalSpawnPosition, new Quaternion());
            spawnedCube.transform.parent = GameObject.Find(Constants.GAMEPLAY_CUBES_PARENT).transform;

            for(int i = 0; i < cube.triangleTypes.Count; i++)
            {
                // Matched by name, so every base type whose name contains Fixed counts.
                if (cube.triangleTypes[i].ToString().Contains("Fixed"))
                {
                    bool hasTriangleNeighbor = false;

                    foreach(Vector2 cubePos in cubePositions)
                    {
                        // The cube's own base is skipped, so it never counts as its own neighbour.
                        if(cubePos.x == cube.cubeBaseGridPosition.x && cubePos.y == cube.cubeBaseGridPosition.y)
                            continue;

                        // Index 0 or 5 tests for a cube at (x-1, y-1), index 0 or 1 at (x+1, y-1),
                        // and index 4 or 5 at (x-2, y). Indices 2 and 3 have no test, so a fixed
                        // triangle there always gets the fixed face. With base (3,4), a fixed
                        // index 5 and another cube at (1,4), the face keeps its default material.
                        if(i == 5 || i == 0) //Topmost Fixed piece
                            hasTriangleNeighbor |= (cubePos.x == (cube.cubeBaseGridPosition.x - 1) && cubePos.y == (cube.cubeBaseGridPosition.y - 1));

                        if(i == 0 || i == 1) //middle fixed piece
                            hasTriangleNeighbor |= (cubePos.x == (cube.cubeBaseGridPosition.x + 1) && cubePos.y == (cube.cubeBaseGridPosition.y - 1));

                        if(i == 4 || i == 5) //left fixed piece
                            hasTriangleNeighbor |= (cubePos.x == (cube.cubeBaseGridPosition.x - 2) && cubePos.y == cube.cubeBaseGridPosition.y);

                    }

                    if(!hasTriangleNeighbor)
                    {
                        GameObject cubeSideFace = CubeUtils.FindCubeFace(spawnedCube.gameObject, i+1);

                        if (cubeSideFace != null)
                        {
                            MeshRenderer renderer = cubeSideFace.GetComponent<MeshRenderer>();
                            renderer.material = fixedCubeSideMaterial;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Casts from the 3D camera through the cube-side point of a grid cell. Returns Fixed when
        /// the nearest hit face uses the fixed material, Normal for any other hit face, and None
        /// when nothing on the cube-side layer is hit within 100 units.
        /// </summary>
        private Triangle.TRIANGLETYPES CheckForTriangleTypeAtGridPosition(int x, int y)
        {
            Camera gameCamera = CameraUtils.Get3DCamera();

            Vector3 raycastPosition = CubeUtils.Convert2DCoordTo3D(new Vector2(x, y), 0, _gameWidth);

            raycastPosition += cubeRaycastOffset;

            Vector3 rayDirection = raycastPosition - gameCamera.transform.position;

            // The non-allocating cast records at most four hits; any further hits are dropped.
            RaycastHit[] hits = new RaycastHit[4];

            int layerMask = 1 << LayerMask.NameToLayer(Constants.CUBE_SIDE_LAYER);

            Debug.DrawRay(gameCamera.transform.position, rayDirection, Color.yellow, 5.0f);

            int hitCount = Physics.RaycastNonAlloc(gameCamera.transform.position, rayDirection, hits, 100.0f, layerMask);
            if (hitCount > 0)
            {
                float smallestDistance = float.PositiveInfinity;
                int closestIndex = 0;

                // Hits are not returned sorted by distance, so the nearest one is found by a
                // linear scan.
                for (int i = 0; i < hitCount; i++)
                {
                    var hit = hits[i];
                    if (hit.distance < smallestDistance)
                    {
                        smallestDistance = hit.distance;
                        closestIndex = i;
                    }
                }
                RaycastHit closestHit = hits[closestIndex];

                GameObject hitObject = closestHit.transform.gameObject;

                MeshRenderer renderer = hitObject.GetComponent<MeshRenderer>();

                // Renderer.material gives an instance whose name carries an added suffix, so the
                // name is tested with Contains rather than equality.
                return renderer.material.name.Contains(fixedCubeSideMaterial.name)
                           ? Triangle.TRIANGLETYPES.Fixed
                           : Triangle.TRIANGLETYPES.Normal;
            }

            return Triangle.TRIANGLETYPES.None;
        }

        /// <summary>
        /// Rebuilds 2D triangles from every child of the cubes parent on the cube layer and returns
        /// those cube transforms so they can be destroyed later.
        /// </summary>
        List<Transform> CreateTrianglesFromCubes()
        {
            GameObject cubeParent = GameObject.Find(Constants.GAMEPLAY_CUBES_PARENT);

            List<Transform> cubeChildren = new List<Transform>();

            for (int i = 0; i < cubeParent.transform.childCount; i++)
            {
                Transform child = cubeParent.transform.GetChild(i);
                if (child.gameObject.layer == LayerMask.NameToLayer(Constants.CUBE_LAYER))
                {
                    cubeChildren.Add(child);
                }
            }

            // Sorting by row and then column comes first because the LINQ height sort that follows
            // is stable, so cubes at equal height keep this order. Higher cubes are then processed
            // first and claim their cells in the graph, and lower cubes skip cells already taken.
            cubeChildren = cubeChildren.OrderBy(v => CubeUtils.Convert3DCoordTo2D(v.position, _gameWidth).y)
                                       .ThenBy(c => CubeUtils.Convert3DCoordTo2D(c.position, _gameWidth).x).ToList();

            //in very rare cases, we can get a cube that starts its z position above another cube, this can throw off the array conversion.
            //this is fixed by sorting by each cubes highest point in y
            cubeChildren = cubeChildren.OrderByDescending(v => v.position.y).ToList();

            for (int i = 0; i < cubeChildren.Count; i++)
            {
                Transform child = cubeChildren[i];

                Vector3 pos = child.position;
                // A cube at (5, 2, 7) becomes (3, 0, 5) before conversion; cubes at y 0 or below
                // are converted unchanged.
                if (pos.y > 0)
                {
                    /*
                     * The fulcrum of our cube is not in the middle
                     * to get the real 2d position, we need to get the 
                     * position of the cube's lowest triangle.
                     * 
                     * The cube's lowest triangle can be obtained by subtracting 
                     * the cube's height from its x and z values.
                     */
                    pos.x = pos.x - pos.y;
                    pos.z = pos.z - pos.y;
                    pos.y = 0;

                }

                // The 2D result is truncated to int below to give the base cell of the six cells
                // filled for this cube.
                Vector2 position2D = CubeUtils.Convert3DCoordTo2D(pos, _gameWidth);

                //Indices for triangles
                int x = (int)position2D.x;
                int y = (int)position2D.y;

                /*
                 * To spawn the Cube, we can only spawn [x,y], [x+1,y], [x+2,y], [x+2,y+1], [x+1,y+1], and [x,y+1]
                 * 
                 *               _____   _____    
                 *        2x_2y / /\ \ / / \ \ / \ 
                 *             /_/__\_\\/_/_0_\_0__
                 *            /\ \  / /\ \ / /\ \ /\
                 *           /__\_\/_/__\4/_/__\_5__\
                 *          /\  / /\ \ / /\  / /\  /
                 *         / 4 /_/__\_1__\/ 5  / /__\
                 *          \ /\ \ / /\ \ / /\ \ /\ /
                 *           \4_4\/_/__\3/_/5_\5__5/
                 *            \ / /\ \/ /\ \ / /\ /
                 *             \2_2 \ \  / /  3_\/
                 *              \ \/ /\ \/ /\  / /
                 *               \__/ /\__/ /__/
                 *                  2     0
                 */

                //Check for fixed triangles when spawning new triangles
                // If there are fixed triangles of cube size, we can't slide, so create fixed triangles to press undo

                CheckForFixedAndCreate(x, y, Triangle.TRIANGLETYPES.StickyBottom);               //0 (left on checkpoint)
                // With the call above and the four below, each cube cell gets its listed type. A
                // Fixed triangle is used instead where the 3D ray sees a fixed face, and cells the
                // graph already holds are skipped.
                CheckForFixedAndCreate(x + 1, y, Triangle.TRIANGLETYPES.StickyRight);             //1 (top on checkpoint)
                CheckForFixedAndCreate(x + 2, y, Triangle.TRIANGLETYPES.Normal);                //2 (bottom on checkpoint)
                CheckForFixedAndCreate(x + 2, y + 1, Triangle.TRIANGLETYPES.StickyLeft);          //3 (right on checkpoint)
                CheckForFixedAndCreate(x + 1, y + 1, Triangle.TRIANGLETYPES.Normal);            //4 (left on checkpoint)
                CheckForFixedAndCreate(x, y + 1, Triangle.TRIANGLETYPES.Normal);                //5 (top on checkpoint)
            }

            return cubeChildren;
        }

        public void DestroyCubes(List<Transform> cubes)
        {
            // Walks from the last index down; Destroy removes each cube's GameObject at the end of
            // the frame.
            for (int i = cubes.Count; i > 0; i--)
            {
                Destroy(cubes[i - 1].gameObject);
            }
        }

        /// <summary>
        /// Does nothing for a cell the graph already holds. Otherwise it creates type, or Fixed
        /// when the ray reports a fixed face; a None result from the ray also leads to type.
        /// </summary>
        private void CheckForFixedAndCreate(int xPos, int yPos, Triangle.TRIANGLETYPES type)
        {
            if (!GameplayState.GPS.Graph.IsGridPositionOccupied(new Vector2(xPos, yPos)))
            {
                Triangle.TRIANGLETYPES fixedTriType = CheckForTriangleTypeAtGridPosition(xPos, yPos);

                if (fixedTriType != Triangle.TRIANGLETYPES.Fixed)
                {
                    CreateTriangle(xPos, yPos, type);
                }
                else
                {
                    CreateTriangle(xPos, yPos, Triangle.TRIANGLETYPES.Fixed);
                }
            }
        }

        /// <summary>
        /// Creates a pop animation root at the first triangle cell, then three side animations that
        /// pair types 0-1, 2-3 and 4-5 at cells 0, 2 and 4 with rotations of 0, 120 and 240
        /// degrees. depth sets z to -depth * 5, so depth 2 puts the root and each side at z -10.
        /// </summary>
        private void SetupCubeAnimation(CubeInfo info, int depth)
        {
            Vector3 centerPoint = GameGridUtils.ConvertGridCoordToWorld(info.trianglePositions[0]);

            GameObject animationObject = Instantiate(cubePopPrefab, centerPoint, Quaternion.identity);

            _cubeAnimationObejcts.Add(animationObject);
            
            for (int i = 0; i < 3; i++)
            {
                Triangle.TriangleBaseType triOne = info.triangleTypes[i * 2];
                Triangle.TriangleBaseType triTwo = info.triangleTypes[1 + (i * 2)];

                float rotation = 0f;
                if (i == 1) { rotation = 120f; }
                else if (i == 2)
                {
                    rotation = 240f;
                }

                var tween = CreateCubeSideAnimationObject(triOne, triTwo, info.trianglePositions[i*2],
                                                           rotation, depth, false);

                Vector3 spawnPos = animationObject.transform.position;
                spawnPos.z =  -depth * 5;
                animationObject.transform.position = spawnPos;

                tween.transform.parent = animationObject.transform;
            }
        }

        /// <summary>
        /// Same layout and depth rule as SetupCubeAnimation, but each side plays its reverse
        /// animation; called from SwitchTo2d when cubes turn back into triangles.
        /// </summary>
        private void SetupReverseCubeAnimation(CubeInfo info, int depth)
        {
            Vector3 centerPoint = GameGridUtils.ConvertGridCoordToWorld(info.trianglePositions[0]);

            GameObject animationObject = Instantiate(cubePopPrefab, centerPoint, Quaternion.identity);

            _cubeAnimationObejcts.Add(animationObject);

            for (int i = 0; i < 3; i++)
            {
                Triangle.TriangleBaseType triOne = info.triangleTypes[i * 2];
                Triangle.TriangleBaseType triTwo = info.triangleTypes[1 + (i * 2)];

                float rotation = 0f;
                if (i == 1) { rotation = 120f; }
                else if (i == 2)
                {
                    rotation = 240f;
                }

                Vector3 spawnPosition = animationObject.transform.position;
                spawnPosition.z = -depth * 5;
                animationObject.transform.position = spawnPosition;

                var tween = CreateCubeSideAnimationObject(triOne, triTwo, info.trianglePositions[i * 2],
                                                            rotation, depth, true);

                tween.transform.parent = animationObject.transform;

                CubeSideAnimation animScript = tween.GetComponent<CubeSideAnimation>();
            }
        }

        /// <summary>
        /// Spawns one side animation at the grid cell's world point, rotated about the z axis,
        /// gives it both triangle base types and starts it either forward or in reverse.
        /// </summary>
        private GameObject CreateCubeSideAnimationObject(Triangle.TriangleBaseType triOne, Triangle.TriangleBaseType triTwo, 
                                                        Vector2 gridLocation, float rotation, int depth, bool reverseAnimation)
        {
            Vector3 spawnPosition = GameGridUtils.ConvertGridCoordToWorld(gridLocation);
            spawnPosition.z = -depth * 5;
            
            Quaternion rot = Quaternion.AngleAxis(rotation, Vector3.forward);
            GameObject spawnedTriangle = Instantiate(cubeAnimationPrefab, spawnPosition, rot);

            CubeSideAnimation script = spawnedTriangle.GetComponent<CubeSideAnimation>();
            script.SetCubeSides(triOne, triTwo);

            if (!reverseAnimation)
            {
                script.StartAnimation();
            }
            else
            {
                script.StartReverseAnimation();
            }

            return spawnedTriangle;
        }

        public void DestroyCubeAnimationObjects()
        {
            // Destroys every pop animation root, and with each root the side animations parented
            // beneath it.
            UnityUtils.DestroyAllObjectsInList(_cubeAnimationObejcts);
        }
	}
}
