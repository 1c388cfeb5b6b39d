/*
 * Serializable data holders: a response with a success flag and an optional error, a user with an
 * id, a name and a picture URL built from the id, and a list of scores that each pair a user with
 * an integer score.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FBResponse
{
    [Serializable]
    public class FBError
    {
        public string message;
        public string type;
        public int code;
    }

    public FBError error;
    public bool success;
}

[Serializable]
public class FBUserData
{
    public string id;
    public string name;

    /// <summary>
    /// The URL is rebuilt from id on each read, not stored, so it follows later changes to id. A
    /// null id formats as an empty segment.
    /// </summary>
    public string avatar { get { return string.Format("http://graph.facebook.com/{0}/picture", id); } }

    public override string ToString()
    {
        return string.Format("[FBUserData] id {0}, user {1}, avt {2}", id, name, avatar);
    }
}

[Serializable]
public class FBScoreData
{
    public FBUserData user;
    public int score;

    public override string ToString()
    {
        return string.Format("[FBScoreData] user {0}, score {1}", user, score);
    }
}

[Serializable]
public class FBScoreDataList
{
    public List<FBScoreData> data = new List<FBScoreData>();
}
