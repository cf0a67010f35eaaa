/*
 * Runs the level-won sequence as a chain of event handlers and coroutines. LevelWon hides the
 * tutorial and win-state canvases and then starts a delayed staggered animation over the gameplay
 * triangles. A final animation state follows, and then the ShowWinScreen event, which this
 * component also handles to open the level-won canvas. When the win screen reports it has loaded,
 * the move count ticks up, the earned stars appear, and either a congratulation message or the
 * moves needed for the next star is shown. World 4 level 16 has a one-time special path that runs
 * instead of the win animation.
 */
using Assets.Scripts.Gameplay;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WinManager : MonoBehaviour
{
    [Header("Linked GameObjects")]
    public AnimationManager animationManager;    
        
    [Header("Animation Parameters")]
    public float waitToStartWinAnimation;
    public float waitToShowScore;
    public float waitBetweenFirstState;
    public float waitAfterFirstState;
    public float waitToShowStars;
    public float waitToShowNextStars;
    public float maximumTimeForFirstState;

    [Header("")]
    public GameObject NextStarContainer;
    public GameObject CongratsTextContainer;
    public GameObject Canvas_LevelWon;
    public GameObject Canvas_UIOverlay;
    public GameObject Canvas_Tutorials_ScreenSpace;
    public GameObject Canvas_Tutorials_WorldSpace;
    public GameObject Canvas_WinStateTriangles;
    public GameObject Img_dudescheering;
    public Animator levelWonAnimator;
    public Text numMovesText;
    public Text numMovesToNextStarText;
    public Text congratsText;
    public Text completeText;
    public Text worldText;
    /// <summary>
    /// Guards ShowScore so that the level-won canvas and animator are opened only once per
    /// component instance.
    /// </summary>
    bool loadingLevel = false;


    [Header("Stars")]
    public Animator Star1;
    public Animator Star2;
    public Animator Star3;
    /// <summary>
    /// Star count for the current level, read in LevelWon and used later by ShowStars and
    /// ShowNumMovesToNextStar. A value of 4 is handled as a level above three stars.
    /// </summary>
    int numStars;

    /// <summary>
    /// Set after the special cube sequence runs once. It is a plain field, so it resets with each
    /// new instance.
    /// </summary>
    bool showcubeFirstTime;
    
    /// <summary>
    /// Pool of messages picked at random when the player has already reached the next star
    /// threshold.
    /// </summary>
    string[] congratsTextOptions = {
                                    "真棒!",
                                    "超赞!",
                                    "会玩!",
                                    "根本不是事儿!",
                                    "逗你玩!",
                                    "你做得好极了!",
                                    "向大佬低头!",
                                    "真不是盖的!",
                                    "太棒了!",
                                    "赞!",
                                    "爆炸!",
                                    "爽爆!",
                                    "新鲜!",
                                    "美妙!",
                                    "干得漂亮!",
                                    "祝贺你!",
                                    "大成功!",
                                    "干的漂亮!",
                                    "不错!",
                                    "全场瞩目!",
                                    "有够炫的!",
                                    "难以置信!",
                                    "踢屁屁!",
                                    "保持住!",
                                    "非常棒!",
                                    "搞定!",
                                    "不错!",
                                    "漂亮!",
                                    "冠军范儿!",
                                    "赞美你!",
                                    "赞美!",
                                    "解谜大师?没错!",
                                    "印象深刻!",
                                    "甜蜜!",
                                    "超甜!",
                                    "了不起!",
                                    "惊叹!",
                                    "引人注目!",
                                    "碉堡!",
                                    "一流!",
                                    "巧妙!",
                                    "出类拔萃!",
                                    "太简单!",
                                    "越来越顺手了!",
                                    "你很不错!",
                                    "玩的好!",
                                    "干的不错!",
                                    "哇喔!",

                                   };

    // Use this for initialization
    public void Start()
    {

    }

    public void OnEnable()
    {
        EventManager.OnLevelWon += LevelWon;
        EventManager.OnShowWinScreen += ShowScore;
        EventManager.OnWinScreenLoaded += WinScreenLoaded;
        EventManager.OnShowCubeFirstTimeStart += ShowCubeFirstTimeStart;
    }

    public void OnDisable()
    {
        EventManager.OnLevelWon -= LevelWon;
        EventManager.OnShowWinScreen -= ShowScore;
        EventManager.OnWinScreenLoaded -= WinScreenLoaded;
        EventManager.OnShowCubeFirstTimeStart -= ShowCubeFirstTimeStart;
    }

    void LevelWon()
    {
        Canvas_Tutorials_WorldSpace.SetActive(false);
        Canvas_Tutorials_ScreenSpace.SetActive(false);
        Canvas_WinStateTriangles.SetActive(false);
        GameplayController.GPC.slideMode = false;
        numStars = StatsManager.StatMan.GetNumberOfStarsForCurrentLevel();

        int LevelNumber = GameState.GS.LevelNumber;
        // Shown as world and level joined by a dash, for example 2-5.
        worldText.text = (GameState.GS.WorldNumber).ToString() + "-" + LevelNumber.ToString();

        if (LevelNumber == 16 && GameState.GS.WorldNumber == 4)
        {
            // On the first win in this instance, input is disabled and the 3D-switch sequence runs
            // instead of the win animation. Later wins of the same level go through DelayForWin.
            if (!showcubeFirstTime)
            {
                InputWrapper.DisableInput();
                StartCoroutine(SpecialCubeLevel());
                showcubeFirstTime = true;
            }
            else
            {
                StartCoroutine(DelayForWin());
            }
        }
        else
        {
            StartCoroutine(DelayForWin());
        }
    }

    void ShowCubeFirstTimeStart()
    {
    }

    /// <summary>
    /// Blocks switching to 3D for about 3.5 seconds and then allows it, and turns input back on
    /// only at the very end.
    /// </summary>
    IEnumerator SpecialCubeLevel()
    {
        yield return new WaitForSeconds(0.1f);
        EventManager.RaiseEvent(EventManager.Events.CannotSwitchTo3D);

        yield return new WaitForSeconds(3.5f);
        EventManager.RaiseEvent(EventManager.Events.CanSwitchTo3D);

        yield return new WaitForSeconds(0.1f);
        InputWrapper.EnableInput();
    }


    IEnumerator DelayForWin()
    {
        yield return new WaitForSeconds(waitToStartWinAnimation);
        StartCoroutine(TriggerWinAnimationState1());
    }

    IEnumerator TriggerWinAnimationState1()
    {
        // The animators are copied into a new list so that the loop, which spans several yields,
        // works on a fixed set.
        List<Animator> gameplayTriangleAnimators = new List<Animator>();
        gameplayTriangleAnimators.AddRange(animationManager.TriangleAnimators);

        int animatorCount = gameplayTriangleAnimators.Count;

        // The stagger is capped so the whole first state fits in maximumTimeForFirstState. For
        // example, 0.2 s across 20 animators is 4 s, which exceeds a 3 s cap, so the stagger
        // becomes 0.15 s. The field is overwritten, so the reduced value stays for later wins.
        // With no animators the product is 0, and no division happens.
        if (waitBetweenFirstState * animatorCount > maximumTimeForFirstState)
        {
            waitBetweenFirstState = maximumTimeForFirstState / animatorCount;
        }

        EventManager.RaiseEvent(EventManager.Events.WinAnimationState1);

        for (int i = 0; i < animatorCount; i++)
        {
            gameplayTriangleAnimators[i].SetTrigger("levelWon");
            yield return new WaitForSeconds(waitBetweenFirstState);
        }

        yield return new WaitForSeconds(waitAfterFirstState);
       
        TriggerWinAnimationFinalState();   
    }

    void TriggerWinAnimationFinalState()
    {
        EventManager.RaiseEvent(EventManager.Events.WinAnimationState2);

        List<Animator> gameplayTriangleAnimators = animationManager.TriangleAnimators;
        for(int i = 0; i < gameplayTriangleAnimators.Count; i++)
        {
            gameplayTriangleAnimators[i].SetTrigger("levelWonFinal");
        }

        // The final state hands over to the ShowWinScreen event after waitToShowScore, and
        // ShowScore handles that event.
        StartCoroutine(WinConfigWait());
    }

    IEnumerator WinConfigWait()
    {
        yield return new WaitForSeconds(waitToShowScore);

        EventManager.RaiseEvent(EventManager.Events.ShowWinScreen);
    }

    void ShowScore()
    {
        List<Animator> gameplayTriangleAnimators = animationManager.TriangleAnimators;
        for (int i = 0; i < gameplayTriangleAnimators.Count; i++)
        {
            gameplayTriangleAnimators[i].SetTrigger("scoreShown");
        }

        if (!loadingLevel)
        {
            loadingLevel = true;
            Canvas_LevelWon.SetActive(true);
            levelWonAnimator.SetBool("levelWon", true);
        }
    }

    public void WinScreenLoaded()
    {
        StartCoroutine(NumberCounter());
    }


    /// <summary>
    /// Counts from 0 up to the move count inclusive, slowing near the end. Steps with 50 or more
    /// moves left wait 0.007 s, others wait 0.05 s, and the last three steps (two or fewer left)
    /// wait both delays, 0.1 s in total. For example, 60 moves spends its first ten steps at the
    /// fast rate.
    /// </summary>
    IEnumerator NumberCounter()
    {
        int numMoves = StatsManager.StatMan.GetCurrentMoveCount();
        for (int i = 0; i <= numMoves; i++)
        {
            numMovesText.text = i.ToString();

            if ((numMoves - i) <= 2)
            {
                yield return new WaitForSeconds(0.05f);
            }

            if ((numMoves - i) < 6)
            {
                yield return new WaitForSeconds(0.05f);
            }
            else if ((numMoves - i) < 50)
            {
                yield return new WaitForSeconds(0.05f);
            }
            else
            {
                yield return new WaitForSeconds(0.007f);
            }
        }


        yield return new WaitForSeconds(waitToShowStars);

        // For world 8 level 17, when specialSoloPigLevel is set, no stars are shown and the
        // moves-to-next-star panel never opens.
        if (!(GameState.GS.WorldNumber == 8 && GameState.GS.LevelNumber == 17 && StatsManager.StatMan.allSavedStats.specialSoloPigLevel))
        {
            StartCoroutine(ShowStars());
        }
    }

    IEnumerator ShowStars()
    {
        if (numStars == 0)
        {
          
        }
        else if (numStars == 1)
        {
            Star1.SetBool("appear", true);
        }
        else if (numStars == 2)
        {
            Star1.SetBool("appear", true);
            Star2.SetBool("appear", true);
        }
        else if (numStars == 3)
        {
            Star1.SetBool("appear", true);
            Star2.SetBool("appear", true);
            Star3.SetBool("appear", true);
        }
        else if (numStars == 4)
        {
            Star1.SetBool("appear", true);
            Star2.SetBool("appear", true);
            Star3.SetBool("appear", true);
        }
        
        yield return new WaitForSeconds(waitToShowNextStars);
        ShowNumMovesToNextStar();
    }
    void ShowNumMovesToNextStar()
    {
        int NumMovesToNextStar = StatsManager.StatMan.GetMovesToNextStar(GameState.GS.WorldNumber, GameState.GS.LevelNumber, numStars);

        if (numStars == 4)
        {
            numMovesToNextStarText.text = "0";
            CongratsTextContainer.SetActive(true);
            congratsText.text = "--超越完美!--";
        }
        else if (NumMovesToNextStar == 0)
        {
            numMovesToNextStarText.text = "0";
            CongratsTextContainer.SetActive(true);
            // Random.Range with int arguments excludes the upper bound, so any index in the array
            // can be picked.
            congratsText.text = congratsTextOptions[UnityEngine.Random.Range(0, congratsTextOptions.Length)];
        }
        else
        {
            // The next-star panel shows how many moves the player must cut to earn another star.
            NextStarContainer.SetActive(true);
            numMovesToNextStarText.text = NumMovesToNextStar.ToString();
        }
    }

}
