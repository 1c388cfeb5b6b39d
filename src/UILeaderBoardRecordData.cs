//import modules
using UnityEngine;
//eof:import

public class UILeaderBoardRecordData
{
    public int score;

    public string avatarUrl;
    public string name;

    /// <summary>
    /// A null source leaves score at 0 and name and avatarUrl null.
    /// </summary>
    public UILeaderBoardRecordData(FBScoreData fbData)
    {
        if (fbData == null)
            return;
        
        this.score = fbData.score;
        this.name = fbData.user.name;
        // For Facebook records, avatarUrl holds the user id rather than a URL.
        this.avatarUrl = fbData.user.id;
    }

    public UILeaderBoardRecordData(SeltaDor.RestfulClient.ResponseScoreInWeek.Item globalData)
    {
        if (globalData == null)
            return;
        
        this.score = globalData.score;
        this.name = globalData.name;
        this.avatarUrl = globalData.avatar;
    }
    
}//eof:UILeaderBoardRecordData
