/*
 * Fills one pooled leaderboard row with a rank, name, score and avatar, and lets the dialog
 * recolour its background. Init can be called again on a reused row, so it resets every field it
 * shows. IsMySelf records whether the row belongs to the player, for highlighting.
 */
using UnityEngine;
using UnityEngine.UI;
using SeltaDor.RestfulClient;

public class UILeaderBoardRecord : UIDepth {
    private UILeaderBoard uiLeadboard;
    public bool IsMySelf { get; private set; }
    public Image imgBackground;
    public Image imgRank;
    public Text lblRankIndex;
    public RawImage imgAvatar;
    public Text lblName;
    public Text lblScore;

    public Sprite[] rankSprs;

    public void Init(UILeaderBoard leaderboard, int idx, string name, int score, string avtUri, bool isMySelf = false) {

        uiLeadboard = leaderboard;

        lblName.text = name;
        lblScore.text = score.ToString();
        // Clearing the texture stops a reused row from showing the previous player's avatar until
        // the download finishes.
        imgAvatar.texture = null;
        // The index is zero-based, so 0 shows "1", while -1 shows "???".
        lblRankIndex.text = idx != -1 ? (idx + 1).ToString() : "???";

        IsMySelf = isMySelf;

        lblRankIndex.gameObject.SetActive(true);
        imgAvatar.gameObject.SetActive(true);
        lblName.gameObject.SetActive(true);
        lblScore.gameObject.SetActive(true);

        // Only the first three ranks get a rank sprite, so rankSprs needs at least three entries.
        if (idx >= 0 && idx <= 2) {
            imgRank.gameObject.SetActive(true);
            imgRank.sprite = rankSprs[idx];
        } else {
            imgRank.gameObject.SetActive(false);
        }

        SingletonMono<SGImageDownloader>.Instance.LoadTextureFromURL(avtUri, imgAvatar, false);
    }

    public void SetBackgroundColor(Color col) {
        if (!imgBackground) return;
        imgBackground.color = col;
    }
}
