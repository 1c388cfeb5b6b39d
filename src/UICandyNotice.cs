/*
 * Dialog that tells the player, for a candy eaten during the run, how many more are needed to
 * unlock the linked character. On enable and on each tap it takes the first eaten candy type that
 * has an entry in candyAndChar and shows it. It then removes that type from candyEatingOnOneRun,
 * so successive taps step through the candies. With none left, it hides itself and calls
 * CalcFinalScore if the run covered any distance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class UICandyNotice : UIDialog
{
    public Image candyIcon;
    public Text candyName;
    public Text des;
    int candyType;
    public string[] candyNameList
    {
        get { return UIController.instance.candyNameList; }
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void Init(int candyType, CharacterType charType)
    {        
        this.candyType = candyType;
        candyIcon.sprite = UIController.instance.candyIcon[candyType];
        // candyIcon is indexed by the candy type itself, but candyNameList is offset by one: type
        // 1 reads name index 0.
        candyName.text = candyNameList[candyType - 1];

        Dictionary<int, string> charData = PlayerControl.instance.characterData[charType.ToString()];
        int curUnlockCandy = PlayerControl.instance.candyData[candyType];
        // The unlock cost is the third comma-separated field of the character's entry under key 1.
        // A field "a,b,12" with 5 collected candies leaves 7 still needed.
        int unlockCandy = int.Parse(charData[1].Split(',')[2]);

        // Template 131 takes the remaining count and the character's name; template 136 takes only
        // the name.
        if (unlockCandy - curUnlockCandy > 0)
        {
            des.text = string.Format(GameController.instance.configStrings[131], unlockCandy - curUnlockCandy, GameController.instance.configStrings[PlayerControl.instance.charactersName[(int)charType]]);
        }
        else
        {
            des.text = string.Format(GameController.instance.configStrings[136], GameController.instance.configStrings[PlayerControl.instance.charactersName[(int)charType]]);
        }
        PlayerControl.instance.candyEatingOnOneRun.Remove(candyType);
    }

    public void OnEnable()
    {
        if (PlayerControl.instance.candyEatingOnOneRun.Count > 0)
        {
            foreach (KeyValuePair<int, int> eatenCandy in PlayerControl.instance.candyEatingOnOneRun)
            {
                if (PlayerControl.instance.candyAndChar.ContainsKey(eatenCandy.Key) == true)
                {
                    // Init removes this key from the dictionary being enumerated, so the loop must
                    // break straight after it.
                    Init(eatenCandy.Key, PlayerControl.instance.candyAndChar[eatenCandy.Key]);
                    break;
                }
            }
        }
        else
        {
            UIController.instance.HideDialog(name);
            if (PlayerStats.instance.distance > 0)
            {
                PlayerControl.instance.CalcFinalScore();
            }
        }
    }

    public void OnTap()
    {
        if (PlayerControl.instance.candyEatingOnOneRun.Count > 0)
        {
            foreach (KeyValuePair<int, int> eatenCandy in PlayerControl.instance.candyEatingOnOneRun)
            {
                if (PlayerControl.instance.candyAndChar.ContainsKey(eatenCandy.Key) == true)
                {
                    Init(eatenCandy.Key, PlayerControl.instance.candyAndChar[eatenCandy.Key]);
                    break;
                }
            }
        }
        else
        {
            UIController.instance.HideDialog(name);
            if (PlayerStats.instance.distance > 0)
            {
                PlayerControl.instance.CalcFinalScore();
            }
        }
    }
}
