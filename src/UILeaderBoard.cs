/*
 * Leaderboard dialog with two tabs, a score board read through FBLeaderBoard and a weekly ranking
 * read through MiteNixModule. Init stores the finished run's values, submits the score and then
 * opens the high-score tab, while the toggles, the login callbacks and the static FORCE_GET flag
 * also lead back to that tab's loader. Both loaders follow the same steps: hide the no-data
 * marker, hide every row, show the loading panel, then fill rows in the async callback. Row
 * objects under gridLayout are pooled, so existing children are reused and prefabItem is only
 * instantiated when the data outgrows them. HighlightRecordIndex recolours the rows after each
 * load.
 */
using SeltaDor;
using SeltaDor.RestfulClient;
using Soomla;
using Soomla.Profile;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UILeaderBoard : UIDialog
{
    public ToggleGroup toggleGroup;
    public Toggle toggleHighScores;
    public Toggle toggleTopRun;
    public ScrollRect scrollRect;
    public GridLayoutGroup gridLayout;
    public Color colOddRecord;
    public Color colEvenRecord;
    public Color colSelfRecord = Color.white;
    public RectTransform modelLoading;
    public RectTransform noDataObj;
    public GameObject prefabItem;
    public Text title;
    public UILeaderBoardRecord myRecord;

    /// <summary>
    /// Static, so another screen can set it before this dialog is enabled; OnEnable consumes it and
    /// OnDisable and OnDestroy reset it so the forced reload happens once.
    /// </summary>
    [NonSerialized]
    public static bool FORCE_GET = false;

    int _total;
    int _star;
    int _coin;
    int _distance;
    int _bonus;

    /// <summary>
    /// ProfileEvents is used through its type name, so these static events keep this handler until
    /// OnDestroy removes it.
    /// </summary>
    void Awake()
    {
        // register callback
        // successful
        ProfileEvents.OnLoginFinished += OnLoginFinished;
        // fail
        ProfileEvents.OnLoginFailed += OnLoginFailed;
    }

    /// <summary>
    /// Runs in the editor when inspector values change, so edited row colours are applied to
    /// existing rows without entering play mode.
    /// </summary>
    void OnValidate()
    {
        HighlightRecordIndex();
    }

    private void OnEnable()
    {
        if (FORCE_GET)
        {
            OnTabHighScoreToggle(true);
            toggleHighScores.isOn = true;
            toggleTopRun.isOn = false;
        }
    }

    private void OnDisable()
    {
        FORCE_GET = false;
    }

    private void OnDestroy()
    {
        //unregister callback
        ProfileEvents.OnLoginFinished -= OnLoginFinished;
        ProfileEvents.OnLoginFailed -= OnLoginFailed;
        FORCE_GET = false;
    }

    void OnLoginFinished(UserProfile UserProfile, string payload)
    {
        // Login results can arrive while the dialog is hidden; a reload then is skipped and
        // happens on the next explicit tab load.
        if (!gameObject.activeSelf) return;


        OnTabHighScoreToggle(true);
        toggleHighScores.isOn = true;
    }
    /// <summary>
    /// A failed login also reloads the high-score tab, whose loader shows the no-data state and the
    /// local high score when FB.IsLoggedIn is still false.
    /// </summary>
    void OnLoginFailed(Provider p, string msg, string payload)
    {
        if (!gameObject.activeSelf) return;


        OnTabHighScoreToggle(true);
        toggleHighScores.isOn = true;
    }

    #region IsContentLoading
    public bool IsContentLoading
    {
        get
        {
            // The Unity object check makes this false when modelLoading is unassigned or
            // destroyed.
            return modelLoading && modelLoading.gameObject.activeSelf;
        }
        set
        {
            // Both tab toggles are locked while a load runs, so a second request cannot start and
            // fill the same pooled rows at the same time.
            if (modelLoading) modelLoading.gameObject.SetActive(value);
            // update toggle interactive
            toggleHighScores.interactable = toggleTopRun.interactable = !value;
        }
    }
    #endregion

    public void Init(UIGameOver uIGameOver, int total, int coin, int distance, int bonus)
    {
        _total = total;
        _coin = coin;
        _distance = distance;
        _bonus = bonus;
        noDataObj.gameObject.SetActive(false);
        DisableAllItemRecord();

        // When logged in, the high-score tab is only loaded after SetHighScore returns, so the
        // board it shows already includes this run's score.
        if (FB.IsLoggedIn)
        {
            MiteNixModule.PushScore(total, null);
            UIController.IsLoading = true;
            FBLeaderBoard.SetHighScore(total, (setRs) =>
            {
                UIController.IsLoading = false;

                // auto load Highscore tab
                OnTabHighScoreToggle(true);
                toggleHighScores.isOn = true;
            });
        }
        else
        {
            // Without login the tab loads at once and the score push runs alongside it, with the
            // global loading flag cleared only by the push callback.
            toggleHighScores.isOn = true;
            OnTabHighScoreToggle(true);
            UIController.IsLoading = true;
            MiteNixModule.PushScore(total, (rs) => {
                UIController.IsLoading = false;
            });
        }
    }

    public void OnCloseClick()
    {
        UIController.instance.HideDialog(this.name);
    }

    public void LoadFacebookLeaderBoard()
    {
        noDataObj.gameObject.SetActive(false);
        DisableAllItemRecord();
        IsContentLoading = true;

        if (!FB.IsLoggedIn)
        {
            noDataObj.gameObject.SetActive(true);
            // The "0" format prints the stored high score as a whole number without separators.
            myRecord.lblScore.text = SGStorage.HighScore.ToString("0");
            IsContentLoading = false;
            return;
        }

        FBLeaderBoard.GetBoard(FB.AppId, 0, (getRs) =>
        {
            // A null response, null data or an empty list all fall back to the no-data marker plus
            // the local high score.
            if (getRs == null || getRs.data == null || getRs.data.Count <= 0)
            {
                IsContentLoading = false;
                noDataObj.gameObject.SetActive(true);
                myRecord.lblScore.text = SGStorage.HighScore.ToString("0");
                return;
            }


            if (getRs.data != null && getRs.data.Count > 0)
            {
                var recordUIs = UIGetRecords();
                // The loop index is used both as the rank and as the pooled row slot, so a null
                // entry skips a rank number and leaves its pooled row hidden.
                for (int i = 0; i < getRs.data.Count; ++i)
                {
                    var item = getRs.data[i];
                    if (item == null) continue;

                    UILeaderBoardRecord uiItem = null;
                    if (i < recordUIs.Length)
                    {
                        uiItem = recordUIs[i];
                        uiItem.Init(this, i, item.user.name, item.score, item.user.avatar, item.user.id == FB.UserId);
                        uiItem.gameObject.SetActive(true);
                    }
                    else
                    {
                        var obj = Instantiate(prefabItem);
                        if (!obj)
                            continue;

                        // Passing false keeps the prefab's local layout values so the grid
                        // positions the new row.
                        obj.transform.SetParent(gridLayout.transform, false);
                        uiItem = obj.GetComponent<UILeaderBoardRecord>();
                        // A prefab without the row component cannot be filled, so the instance is
                        // discarded.
                        if (!uiItem)
                        {
                            Destroy(obj);
                            continue;
                        }

                        uiItem.Init(this, i, item.user.name, item.score, item.user.avatar, item.user.id == FB.UserId);
                        uiItem.gameObject.SetActive(true);
                    }
                }
            }
            // Recolouring runs after all rows are filled, because it relies on each row's IsMySelf
            // set by Init.
            HighlightRecordIndex();

            IsContentLoading = false;
        });
    }

    #region UILeaderBoard
    public void LoadGlobalRankingData()
    {
        noDataObj.gameObject.SetActive(false);
        DisableAllItemRecord();
        IsContentLoading = true;

        MiteNixModule.GetScore((rs) =>
        {
            var scoreInWeek = rs.scoreInWeek;
            var recordUIs = UIGetRecords();

            // uiIndex counts only the pooled rows used, separately from the data index, so null
            // entries leave no gap in the reused rows while the data index still sets the rank.
            int uiIndex = 0;
            bool hasValue = false;

            #region SCORE IN WEEK DATA
            if (scoreInWeek != null)
            {
                for (int index = 0; index < scoreInWeek.Count; ++index)
                {
                    var item = scoreInWeek[index];
                    if (item == null) continue;

                    hasValue = true;
                    UILeaderBoardRecord uiItem = null;
                    if (uiIndex < recordUIs.Length)
                    {
                        uiItem = recordUIs[uiIndex];
                        uiItem.Init(this, index, item.name, item.score, item.avatar, item.isMySelf);
                        uiItem.gameObject.SetActive(true);
                        ++uiIndex;
                    }
                    else
                    {
                        var obj = Instantiate(prefabItem);
                        if (!obj)
                            continue;

                        obj.transform.SetParent(gridLayout.transform, false);
                        uiItem = obj.GetComponent<UILeaderBoardRecord>();

                        if (!uiItem)
                        {
                            Destroy(obj);
                            continue;
                        }

                        uiItem.Init(this, index, item.name, item.score, item.avatar, item.isMySelf);
                        uiItem.gameObject.SetActive(true);
                    }
                }
            }
            #endregion

            #region myRank OBJ
            // The player's own entry is added after the weekly list; rank - 1 undoes the +1 in the
            // row's Init, so rank 57 shows "57" and rank 0 becomes -1, which shows "???".
            if (rs.myRank != null)
            {
                UILeaderBoardRecord uiItem = null;
                hasValue = true;
                if (uiIndex < recordUIs.Length)
                {
                    uiItem = recordUIs[uiIndex];
                    uiItem.Init(this, rs.myRank.rank - 1, rs.myRank.name, rs.myRank.score, rs.myRank.avatar, rs.myRank.isMySelf);
                    uiItem.gameObject.SetActive(true);
                    ++uiIndex;
                }
                else
                {
                    var obj = Instantiate(prefabItem);
                    if (obj)
                    {
                        obj.transform.SetParent(gridLayout.transform, false);
                        uiItem = obj.GetComponent<UILeaderBoardRecord>();
                        uiItem.Init(this, rs.myRank.rank - 1, rs.myRank.name, rs.myRank.score, rs.myRank.avatar, rs.myRank.isMySelf);
                        obj.SetActive(true);
                    }
                }
            }
            #endregion
            // A list holding only null entries counts as having a score list, so the no-data
            // marker stays hidden even though no row was filled.
            bool hasScoreList = scoreInWeek != null && scoreInWeek.Count != 0;
            bool noData = !hasScoreList && !hasValue;
            noDataObj.gameObject.SetActive(noData);
            if (noData)
            {
                myRecord.lblScore.text = SGStorage.HighScore.ToString("0");
            }

            HighlightRecordIndex();
            IsContentLoading = false;
        });
    }

    /// <summary>
    /// Rows are coloured by their sorted position, hidden ones included: position 0 gives (0 + 1) %
    /// 2 = 1, so colOddRecord, and position 1 gives colEvenRecord; the player's row always gets
    /// colSelfRecord.
    /// </summary>
    public void HighlightRecordIndex()
    {
        var records = UIGetRecords();
        for (int i = 0; i < records.Length; ++i)
        {
            var node = records[i];
            //highlight my self if it has been found on leaderboard
            if (node.IsMySelf)
            {
                node.SetBackgroundColor(colSelfRecord);
            }
            else
            {
                node.SetBackgroundColor((i + 1) % 2 == 0 ? colEvenRecord : colOddRecord);
            }
        }
    }


    /// <summary>
    /// Orders rows by ascending Depth, placing a missing row before any other, so the pooled rows
    /// are reused in a stable order.
    /// </summary>
    static System.Comparison<UILeaderBoardRecord> s_Comparer = (UILeaderBoardRecord last, UILeaderBoardRecord next) =>
    {
        if (!last)
            return -1;

        if (!next)
            return 1;

        return last.Depth.CompareTo(next.Depth);
    };

    private UILeaderBoardRecord[] UIGetRecords()
    {
        // Passing true also returns inactive children, which is how hidden pooled rows are found
        // again for reuse.
        var arr = gridLayout.GetComponentsInChildren<UILeaderBoardRecord>(true);
        Array.Sort<UILeaderBoardRecord>(arr, s_Comparer);
        return arr;
    }

    public void DisableAllItemRecord()
    {
        var objs = UIGetRecords();
        foreach (var obj in objs)
        {
            obj.gameObject.SetActive(false);
        }
    }
    #endregion

    #region On Event Handler
    /// <summary>
    /// The value is false when a toggle is being switched off, so only the tab being switched on
    /// triggers a load.
    /// </summary>
    public void OnTabHighScoreToggle(bool value)
    {
        if (!value) return;
        LoadFacebookLeaderBoard();
        AnalyticsController.AnalyticDialogOpen("HighScoreTab");
        if (title != null)
            title.text = "High Scores";
    }

    public void OnTabTopRunToggle(bool value)
    {
        if (!value) return;
        LoadGlobalRankingData();
        AnalyticsController.AnalyticDialogOpen("TopRunTab");
        if (title != null)
            title.text = "Top Fly In Week";
    }

    public void OnConnectFB()
    {
        // When not logged in, only the login is started; the result comes back through
        // OnLoginFinished or OnLoginFailed, which reload the high-score tab.
        if (!FB.IsLoggedIn)
        {
            SNSController.LoginFacebook();
            return;
        }

        toggleHighScores.isOn = true;
    }
    #endregion
}
