using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Gameplay;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;
using System.Linq;

public class LevelSelectionScriptOld : MonoBehaviour
{

    public int buttonsPerRow;
    public int buttonDiameter;
    public Button levButton;
    public GameObject panel;
    public Image[] backgroundImages;
    public Image currentBackgroundImage;

    private int firstButtonY;
    private int numLevels;
    private string levelFolder;
    public StatsManager statsMngr;

    private int currentWorld;
    private float offsetFromTop;
    private float yButtonPadding;
    private float xButtonPadding;


    public void OnEnable()
    {
        EventManager.OnStatsLoaded += SetUpLevelSelection;
    }

    public void OnDisable()
    {
        EventManager.OnStatsLoaded -= SetUpLevelSelection;
    }

    void Start()
    {
        numLevels = Constants.NUM_LEVELS_PER_WORLD;
        offsetFromTop = 2.3f;
        yButtonPadding = .1f;
        xButtonPadding = .8f;

        currentWorld = GameState.GS.WorldNumber;
        if (currentWorld == 0)
        {
            currentWorld = 1;
        }
        currentBackgroundImage.GetComponent<Image>().sprite = backgroundImages[currentWorld - 1].sprite;
        CreateGrid();
    }

    private void SetUpLevelSelection()
    {
    }

    void CreateGrid()
    {
        var buttonRect = levButton.GetComponent<RectTransform>();
        var rectTrans = gameObject.GetComponent<RectTransform>();
        float buttonWidthOffset = Screen.height/ offsetFromTop;
        float yPadding = Screen.height*yButtonPadding;
        float xButtonsOnlyDist = xButtonPadding;

        float totalXArea, xButtonOnlyWidth;

        totalXArea = rectTrans.rect.width / buttonsPerRow;
        float xPadding = totalXArea * (1 - xButtonsOnlyDist);
        totalXArea *= xButtonsOnlyDist;
        float buttonAreaWidth = totalXArea;

        xButtonOnlyWidth = buttonAreaWidth / buttonRect.rect.width;
        float scaledButtonHeight = buttonRect.rect.height * xButtonOnlyWidth;

        int rows = numLevels / buttonsPerRow;
        if ((numLevels % buttonsPerRow) > 0)
        {
            rows += 1;
        }
        float finalButtonHeight = scaledButtonHeight * rows;
        rectTrans.offsetMin = new Vector2(rectTrans.offsetMin.x, -finalButtonHeight - buttonWidthOffset - yPadding);
        rectTrans.offsetMax = new Vector2(rectTrans.offsetMax.x, buttonWidthOffset - yPadding);


        int currentRow = 0;
        for (int i = 0; i < numLevels; i++)
        {
            if (i % buttonsPerRow == 0) currentRow += 1;
            Button triButton = Instantiate(levButton);
            triButton.name = (i + 1).ToString();
            triButton.transform.SetParent(gameObject.transform);
            //a level opens within the farthest level, unless a gate still keeps it locked
            if (StatsManager.StatMan.GetFarthestLevel(currentWorld) > i
                && StatsManager.StatMan.allSavedStats.levelStats[StatsManager.StatMan.GetWorldStatIndex(currentWorld)][i].state != LevelStat.states.locked)
            {
                triButton.transform.Find("Inside2").gameObject.SetActive(true);
            }
            else
            {
                triButton.GetComponent<Button>().enabled = false;
            }
            RectTransform triButtonRect = triButton.GetComponent<RectTransform>();
            float xMin = -(rectTrans.rect.width / 2) + ((totalXArea + xPadding) * (i % buttonsPerRow)) + (xPadding / 2);
            float yMin = (rectTrans.rect.height / 2) - (scaledButtonHeight * currentRow);
            triButtonRect.offsetMin = new Vector2(xMin, yMin);
            float xMax = triButtonRect.offsetMin.x + totalXArea - (xPadding / 2);
            float yMax = triButtonRect.offsetMin.y + scaledButtonHeight;
            triButtonRect.offsetMax = new Vector2(xMax, yMax);
            triButton.GetComponentInChildren<Text>().text = (i + 1).ToString();
            levelButton triBut = new levelButton(triButton, i + 1);
            triButton.onClick.AddListener(() => handleButtonClick(triBut));
        }

    }


    private List<string> ReadFiles()
    {
        string worldNumber = GameState.GS.WorldNumber.ToString() ?? "1";
        string fullPath = Application.dataPath + "/Resources/Levels/" + worldNumber;

        string[] fileEntries = Directory.GetFiles(fullPath);
        List<string> level_names = new List<string>();

        for (int i = 0; i < fileEntries.Length; i++)
        {
            string filename = Path.GetFileName(fileEntries[i]);
            Match match = Regex.Match(filename, @"([A-Za-z0-9]+)\.lvl$");
            string name = match.Groups[1].Value;
            if (!filename.Contains("meta"))
            {
                level_names.Add(name);
            }
        }
        NumericComparer nc = new NumericComparer();
        string[] names = level_names.ToArray();
        Array.Sort(names, nc);
        level_names = names.ToList();

        return level_names;
    }

    void handleButtonClick(levelButton but)
    {
        int levelValue = but.level;
        GameState.GS.gameMode = GameState.GameModes.playing;

        GameController.GC.LoadLevel(currentWorld, levelValue);
        GameState.GS.LevelNumber = levelValue;
        // Go go go: through GameController, which starts the level's move count and timers
        GameController.GC.ExitLevelSelection();
    }

    public void moveDown()
    {
        var rectTrans = panel.GetComponent<RectTransform>();
        var pos = rectTrans.position;
        pos.y = pos.y + 400;
        rectTrans.position = pos;
    }
    public void moveUp()
    {
        var rectTrans = panel.GetComponent<RectTransform>();
        var pos = rectTrans.position;
        pos.y = pos.y - 400;
        rectTrans.position = pos;
    }
    public void backtoMainMenu()
    {
        SceneManager.LoadScene("IntroMenu");
    }
}
public class levelButton
{
    public Button triButton;
    public int level;
    public int x;
    public int y;

    public levelButton(Button triButton, int level)
    {
        this.triButton = triButton;
        this.level = level;
    }
}
public class NumericComparer : IComparer
{
    public int Compare(object x, object y)
    {
        if (x is string && y is string)
        {
            return StringLogicalComparer.Compare((string)x, (string)y);
        }
        return -1; //In the case the strings are something not expected
    }
}

public class StringLogicalComparer
{
    /// <summary>
    /// Compares two instances of a string - does so using numbers if found within the string
    /// </summary>
    /// <param name="s1">The first, left string to evaluate</param>
    /// <param name="s2">The second, right string to evaluate</param>
    /// <returns>
    /// This is an ALPHANUMERIC comparison - so it isn't necessarily true that '1' > '0' (-1).
    /// If you wish to have a string compare that ignors 'letters', then strip out any non
    /// numeric characters before passing in your strings
    /// </returns>
    public static int Compare(string s1, string s2)
    {
        int result;

        //or before and
        if (s1 == null && s2 == null) return 0;
        if (s1 == null) return -1;
        if (s2 == null) return 1;

        //Test for Empty string
        if (s1.Equals(string.Empty) && s2.Equals(string.Empty)) return 0;
        if (s1.Equals(string.Empty)) return -1;
        if (s2.Equals(string.Empty)) return 1;

        //we don't compare on 'symbols', so advance until we find an alphanumeric
        //or end of string and return that result
        bool bS1_BothAlpha = char.IsLetterOrDigit(s1, 0), bS2_BothAlpha = char.IsLetterOrDigit(s2, 0);

        //if first characters are not alpha, but different type
        if (bS1_BothAlpha && !bS2_BothAlpha) return 1;
        if (!bS1_BothAlpha && bS2_BothAlpha) return -1;

        //save so many calls by storing here
        int offset1 = 0, offset2 = 0;

        //have at least one character - see if they are numbers
        while (true)
        {
            bool bIsNum1 = char.IsDigit(s1, offset1), bIsNum2 = char.IsDigit(s2, offset2);

            //Both not numbers
            if (!bIsNum1 && !bIsNum2)
            {
                //test for letters
                bool bIsLetter1 = char.IsLetter(s1, offset1), bIsLetter2 = char.IsLetter(s2, offset2);

                //Test for alpha here - if only ONE is a letter, we give letter precendence (arbitrary)!
                if ((bIsLetter1 && bIsLetter2) || (!bIsLetter1 && !bIsLetter2))
                {
                    //default to standard character compare - the '0' converts
                    //to ascii value, ergo the compare works numerically as well
                    if (bIsLetter1 && bIsLetter2)
                    {
                        //ignore case - convert to 'lower', because by NOT doing so
                        //we are comparing on 'ascii' and 'a' is > 'Z'
                        result = char.ToLower(s1[offset1]).CompareTo(char.ToLower(s2[offset2]));
                    }
                    else
                    {
                        result = s1[offset1].CompareTo(s2[offset2]);
                    }

                    if (result != 0)
                    {
                        //they are ultimately different
                        return result; //the compare might be ignoring case or by word size
                    }
                }
                else
                {
                    //One was a letter, one wasn't, so for now, we return with
                    //arbitrary consequences
                    if (!bIsLetter1 && bIsLetter2) return -1; //just picked these two values
                    if (bIsLetter1 && !bIsLetter2) return 1;
                } //end if-else not both letters
            } //end if not bIsNum
            else if (bIsNum1 && bIsNum2)
            {
                result = CompareNum(s1, ref offset1, s2, ref offset2);

                if (result != 0)
                {
                    return result;
                }
            } //end if both are numbers
            else
            {
                //One is a number, one isn't, so for now, we return with
                //arbitrary consequences
                if (bIsNum1) return -1; //just picked these two values
                if (bIsNum2) return 1;
            }

            //bump indicies - only getting this far if we hit a number in one
            //or the other or both
            offset1++;
            offset2++;

            //now have to check if either is now at the end
            if (offset1 >= s1.Length && offset2 >= s2.Length)
            {
                //they are the same
                return 0;
            }
            //If either one has gone past the length, return an answer based
            else if (offset1 >= s1.Length)
            {
                //one ran out of characters
                return -1;
            }
            else if (offset2 >= s2.Length)
            {
                //one ran out of characters
                return 1;
            }
        } //end while
    }

    /// <summary>
    /// given two strings, start at the passed in index and compare until
    /// one of them has a number that is smaller or ends
    /// </summary>
    private static int CompareNum(string s1, ref int i1, string s2, ref int i2)
    {
        //scan the numbers - int might not be good enough though, and this does
        //NOT verify signs - so each are POSITIVE numbers
        int iBegin1 = i1, iBegin2 = i2;
        int iE1 = i1, iE2 = i2;

        ScanNumEnd(s1, i1, ref iE1, ref iBegin1);
        ScanNumEnd(s2, i2, ref iE2, ref iBegin2);

        //Have to verify leading zeros setting - if BOTH are non zero to start,
        //we have now bumped past them, but need to consider when counting the
        //actual upshot in terms of the remaining number magnitude when backed
        //out during sizing of c1/c2
        int startLen1 = i1; i1 = iE1 - 1;
        int startLen2 = i2; i2 = iE2 - 1;

        int iSize1 = (iE1 - iBegin1), iSize2 = (iE2 - iBegin2);

        //By Size?
        if (iSize1 < iSize2) return -1;
        if (iSize1 > iSize2) return 1;

        int c1 = iBegin1, c2 = iBegin2;
        int diff;
        while (c1 <= i1)
        {
            diff = s1[c1].CompareTo(s2[c2]);

            if (diff != 0)
            {
                return diff;
            }

            ++c1;
            ++c2;
        }//end while

        //numbers with same # of digits, but where the numbers are actually
        //different - original number (not those found between 0 and first number
        //governs
        int numSize1 = (iE1 - startLen1), numSize2 = (iE2 - startLen2);
        if (numSize1 == numSize2) return 0;
        if (numSize1 > numSize2) return -1;

        return 1;
    }

    /// <summary>
    /// Find numbers between zeros by scanning from the end of a numeric
    /// token
    /// </summary>
    private static void ScanNumEnd(string s, int start, ref int end, ref int nzStart)
    {
        //init nzStart
        nzStart = start;
        end = start;
        bool bNonZero = true;

        while (char.IsDigit(s, end))
        {
            if (bNonZero && s[end].Equals('0'))
            {
                ++nzStart;
            }
            else
            {
                bNonZero = false;
            }

            ++end;
            if (end >= s.Length)
            {
                break;
            }
        }
    }
}
