// Stand-in for the Facebook SDK: the user signed in through the Soomla Profile stand-in; the graph paths the game asks answered from that user's in-memory data (its posted score, the pages in GAME_FB_LIKES, the invitees in GAME_FB_INVITEES).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soomla.Profile;

namespace Facebook
{
    public enum HttpMethod
    {
        GET,
        POST
    }
}

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public string Text { get; private set; }
    public string Error { get; private set; }

    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }
}

public static class FB
{
    class Score
    {
        public Dictionary<string, string> user;
        public int score;
    }

    // Scores posted through me/scores, by user id.
    static readonly Dictionary<string, Score> scores = new Dictionary<string, Score>();

    public static bool IsLoggedIn
    {
        get { return SoomlaProfile.IsLoggedIn(Provider.FACEBOOK); }
    }

    public static string UserId
    {
        get { return IsLoggedIn ? SoomlaProfile.GetStoredUserProfile(Provider.FACEBOOK).ProfileId : string.Empty; }
    }

    public static string AppId
    {
        get { return Environment.GetEnvironmentVariable("GAME_FB_APP_ID") ?? "100000000000002"; }
    }

    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        FBResult result = Graph(query, method, formData);
        if (callback != null)
        {
            callback(result);
        }
    }

    public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
    {
        List<string> invitees = Setting("GAME_FB_INVITEES").Take(maxRecipients ?? int.MaxValue).ToList();
        if (invitees.Count == 0)
        {
            // Nobody picked in the dialog: it is cancelled.
            callback(new FBResult(JsonConvert.SerializeObject(new { cancelled = true })));
            return;
        }
        string request = Random.Shared.NextInt64(1, long.MaxValue).ToString();
        callback(new FBResult(JsonConvert.SerializeObject(new { request = request, to = invitees })));
    }

    static FBResult Graph(string query, Facebook.HttpMethod method, Dictionary<string, string> formData)
    {
        if (!IsLoggedIn)
        {
            return new FBResult(null, "User is not logged in");
        }
        // The fields asked for are left aside: an answer always holds the fields the game reads.
        string path = query.Split('?')[0];

        if (path == "me/scores" && method == Facebook.HttpMethod.POST)
        {
            UserProfile profile = SoomlaProfile.GetStoredUserProfile(Provider.FACEBOOK);
            string name = (profile.FirstName + " " + profile.LastName).Trim();
            scores[UserId] = new Score
            {
                user = new Dictionary<string, string> { { "id", UserId }, { "name", name } },
                score = int.Parse(formData["score"])
            };
            return new FBResult(JsonConvert.SerializeObject(new { success = true }));
        }
        if (path == "me/scores" || path == AppId + "/scores")
        {
            // Only the local user plays here, so the app's board holds the user's own score.
            IEnumerable<Score> data = scores.Values.Where(s => path == AppId + "/scores" || s.user["id"] == UserId)
                .OrderByDescending(s => s.score);
            return new FBResult(JsonConvert.SerializeObject(new { data = data.ToList() }));
        }
        if (path.StartsWith("me/likes/"))
        {
            string page = path.Substring("me/likes/".Length);
            var data = Setting("GAME_FB_LIKES").Where(id => id == page).Select(id => new { id = id });
            return new FBResult(JsonConvert.SerializeObject(new { data = data.ToList() }));
        }
        return new FBResult(null, "Unsupported graph path " + path);
    }

    static IEnumerable<string> Setting(string name)
    {
        return (Environment.GetEnvironmentVariable(name) ?? string.Empty)
            .Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(s => s.Trim());
    }
}
