/*
 * Keeps a list of dialogue lines picked by GameState.GS.WorldNumber when Start runs, shows the
 * first in dialogueTxt, and moves one line forward on each call to nextDialogueButtonClick.
 * showDialogue and hideDialogue only switch speechBubble on or off and leave the current line as
 * it is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogueController : MonoBehaviour {
    public Text dialogueTxt;
    /// <summary>
    /// Index of the line shown in dialogueTxt; SetUpDialogue sets it to 0 and it only grows after
    /// that.
    /// </summary>
    int _dialoguePosition;
    public GameObject speechBubble;

    /// <summary>
    /// Filled once by SetUpDialogue; every branch adds at least one line, so the read of index 0 at
    /// its end always finds an entry.
    /// </summary>
    private List<string> _dialogueList = new List<string>();

	// Use this for initialization
	void Start () {
		SetUpDialogue();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void showDialogue()
    {
        speechBubble.SetActive(true);
    }

    public void hideDialogue()
    {
        speechBubble.SetActive(false);
    }

    void SetUpDialogue()
    {
        _dialoguePosition = 0;
        // Worlds 1, 2 and 3 each get their own lines; any other number, 0 included, falls to the
        // one-line else branch.
        if (GameState.GS.WorldNumber == 1)
        {
            _dialogueList.Add("你好啊,旅者,我一直在等你呢.");
            _dialogueList.Add("你知道为什么我一直盼望着你的出现吗?因为我是先知啊!");
            _dialogueList.Add("你说你从未听说过我是什么意思?我可是整个大陆都声名远播的.");
            _dialogueList.Add("你说真的吗?我在推特上有差不多1000个粉丝.我可是大咖啊.");
            _dialogueList.Add("...");
            _dialogueList.Add("你知道我在说啥吗?哎呀算了.我一直在等你,因为我知道你会需要我的帮忙.");
            _dialogueList.Add("我随身带着一种可以拯救他生命的古老力量.");
            _dialogueList.Add("而这力量被封印在一系列谜题后.如果你能证明你的价值并且解锁这力量,这只猪就能活过来.");
            _dialogueList.Add("时间不多了,你得快点.");
        }
        else if (GameState.GS.WorldNumber == 2)
        {
            _dialogueList.Add("你真是一只幸运的小猪.如果这位游荡的老人没有发现你,你早就死翘翘了.");
            _dialogueList.Add("啊啊啊,这就是你要找的珍宝吗?");
            _dialogueList.Add("啊啊啊,这就是你要找的珍宝吗?");
            _dialogueList.Add("我知道你能在哪里找到珍宝.");
            _dialogueList.Add("...");
            _dialogueList.Add("但是一个真正的先知从不会免费交出他的秘密,因此你要靠自己去争取.");
            _dialogueList.Add("去遥远西方,在那龟裂平原的边界上见我吧.如果你能活着到那,我会把你一直寻找的答案告诉你.");
            _dialogueList.Add("老者身上出现了一个感叹号.");
            _dialogueList.Add("孤独的游荡者啊,你的选择又是什么呢?你应该跟他一起上路吧,好朋友可是很难找的啊.");
            _dialogueList.Add("再见了!");

        }
        else if (GameState.GS.WorldNumber == 3)
        {
            _dialogueList.Add("可以肯定的是,你比看上去更聪明.");
            _dialogueList.Add("唉,如果你准备通过这些谜题,你得需要一个教练.");
            _dialogueList.Add("我现在心情很好.如果你能在森林深处找到我,我会把解谜的方法传授给你.");
            _dialogueList.Add("你不得不离开让我很遗憾.真不幸啊!");
        }
        else
        {
            _dialogueList.Add("蠢猪,我暂时没别的要告诉你.");
        }

        // Only the first line is shown here; each later line needs a call to
        // nextDialogueButtonClick.
        dialogueTxt.text = _dialogueList[0];
    }

    public void nextDialogueButtonClick()
    {
        // The index goes up before the bounds check, so extra clicks keep raising it while the
        // text stays on the last line: world 3 has 4 lines, clicks move it to 1, 2 and 3, and the
        // fourth click makes it 4 and returns.
        _dialoguePosition++;
        if (_dialoguePosition >= _dialogueList.Count)
        {
            return;
        }
        dialogueTxt.text = _dialogueList[_dialoguePosition];
    }

}
