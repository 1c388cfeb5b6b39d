// Stand-in for the game server's endpoints (oauth2, game data, version and review, weekly leaderboard, payment validation), keeping users, tokens, saves and scores in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using SeltaDor.RestfulClient;

namespace GameServer
{
    /// <summary>
    /// Purchase tokens the store stand-in issued for paid purchases; payment validation accepts
    /// only these.
    /// </summary>
    public static class StoreReceipts
    {
        private static readonly HashSet<string> issued = new HashSet<string>();

        public static void Issue(string purchaseToken)
        {
            lock (issued)
            {
                issued.Add(purchaseToken);
            }
        }

        public static bool IsIssued(string purchaseToken)
        {
            lock (issued)
            {
                return purchaseToken != null && issued.Contains(purchaseToken);
            }
        }
    }

    internal class Handlers
    {
        private const int EXPIRES_IN = 3600;

        private class User
        {
            public string Name;
            public string Password;
            public JObject Save;
            public string Week;
            public int WeekScore;
        }

        private class Session
        {
            public User User;
            public DateTime Expires;
        }

        private readonly Dictionary<string, User> users = new Dictionary<string, User>();
        private readonly Dictionary<string, Session> accessTokens = new Dictionary<string, Session>();
        private readonly Dictionary<string, User> refreshTokens = new Dictionary<string, User>();

        /// <summary>
        /// The reply for an endpoint, or null when there is no such endpoint.
        /// </summary>
        public object Handle(string endpoint, Dictionary<string, string> fields)
        {
            switch (endpoint)
            {
                case "oauth2": return Token(fields);
                case "oauth2/validate": return Authorized(fields, user => Ok());
                case "game/version": return Version(true);
                case "review_status": return Version(false);
                case "game/upload": return Authorized(fields, user => Upload(user, fields));
                case "game/get": return Authorized(fields, user => Download(user));
                case "leaderboard": return Leaderboard(fields);
                case "leaderboard/push": return Authorized(fields, user => Push(user, fields, false));
                case "leaderboard/push-and-get-rank-in-week": return Authorized(fields, user => Push(user, fields, true));
                case "payment/google":
                case "payment/apple": return Payment(fields);
            }
            return null;
        }

        public static JObject Error(string error, string description, ResponseStatus status = ResponseStatus.FAIL)
        {
            return new JObject { ["code"] = (int)status, ["error"] = error, ["error_description"] = description };
        }

        private static JObject Ok()
        {
            return new JObject { ["code"] = (int)ResponseStatus.SUCCESS };
        }

        private static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : null;
        }

        private User Caller(Dictionary<string, string> fields)
        {
            string token = Field(fields, "access_token");
            Session session;
            if (token == null || !accessTokens.TryGetValue(token, out session))
            {
                return null;
            }
            if (session.Expires <= DateTime.UtcNow)
            {
                accessTokens.Remove(token);
                return null;
            }
            return session.User;
        }

        private object Authorized(Dictionary<string, string> fields, Func<User, object> handler)
        {
            User user = Caller(fields);
            if (user == null)
            {
                return Error("invalid_token", "The access token is unknown or expired", ResponseStatus.HTTP_INVALID_TOKEN);
            }
            return handler(user);
        }

        private object Token(Dictionary<string, string> fields)
        {
            string grant = Field(fields, "grant_type");
            User user;
            if (grant == "password")
            {
                string name = Field(fields, "username");
                string password = Field(fields, "password");
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
                {
                    return Error("invalid_request", "username and password are required");
                }
                if (!users.TryGetValue(name, out user))
                {
                    user = new User { Name = name, Password = password };
                    users[name] = user;
                }
                else if (user.Password != password)
                {
                    return Error("invalid_grant", "Wrong username or password");
                }
            }
            else if (grant == "refresh_token")
            {
                string refresh = Field(fields, "refresh_token");
                if (refresh == null || !refreshTokens.TryGetValue(refresh, out user))
                {
                    return Error("invalid_grant", "The refresh token is unknown");
                }
                refreshTokens.Remove(refresh);
            }
            else
            {
                return Error("unsupported_grant_type", "Grant type " + grant + " is not supported");
            }

            string access = Guid.NewGuid().ToString("N");
            string refreshToken = Guid.NewGuid().ToString("N");
            accessTokens[access] = new Session { User = user, Expires = DateTime.UtcNow.AddSeconds(EXPIRES_IN) };
            refreshTokens[refreshToken] = user;
            JObject reply = Ok();
            reply["access_token"] = access;
            reply["refresh_token"] = refreshToken;
            reply["expires_in"] = EXPIRES_IN;
            return reply;
        }

        /// <summary>
        /// The client sets NOT_IN_REVIEW from isReview, so true here means out of review.
        /// </summary>
        private static object Version(bool withVersion)
        {
            JObject reply = Ok();
            if (withVersion)
            {
                string version = Environment.GetEnvironmentVariable("GAME_SERVER_VERSION");
                reply["version"] = string.IsNullOrEmpty(version) ? "1.3" : version;
            }
            reply["isReview"] = true;
            reply["isIOSReview"] = false;
            return reply;
        }

        private object Upload(User user, Dictionary<string, string> fields)
        {
            JObject save;
            try
            {
                save = JObject.Parse(Field(fields, "game_data") ?? string.Empty);
            }
            catch (Exception)
            {
                return Error("invalid_request", "game_data is not a JSON object");
            }
            user.Save = save;
            return Ok();
        }

        /// <summary>
        /// The stored save, with its "version" inside; a user with none gets an empty save.
        /// </summary>
        private object Download(User user)
        {
            JObject reply = Ok();
            reply["game_data"] = user.Save != null ? user.Save.DeepClone() : new JObject();
            return reply;
        }

        private static string ThisWeek()
        {
            DateTime now = DateTime.UtcNow;
            return ISOWeek.GetYear(now) + "-" + ISOWeek.GetWeekOfYear(now);
        }

        /// <summary>
        /// Keeps each user's best score of the current week.
        /// </summary>
        private object Push(User user, Dictionary<string, string> fields, bool withList)
        {
            int score;
            if (!int.TryParse(Field(fields, "score"), NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
            {
                return Error("invalid_request", "score must be an integer");
            }
            string week = ThisWeek();
            if (user.Week != week)
            {
                user.Week = week;
                user.WeekScore = score;
            }
            else
            {
                user.WeekScore = Math.Max(user.WeekScore, score);
            }
            return Ranking(user, withList);
        }

        /// <summary>
        /// Anonymous (no token) gives the week's list only; with a token it must be valid, and the
        /// caller's rank comes too.
        /// </summary>
        private object Leaderboard(Dictionary<string, string> fields)
        {
            if (string.IsNullOrEmpty(Field(fields, "access_token")))
            {
                return Ranking(null, true);
            }
            return Authorized(fields, user => Ranking(user, true));
        }

        private object Ranking(User caller, bool withList)
        {
            string week = ThisWeek();
            List<User> ranked = users.Values.Where(u => u.Week == week)
                .OrderByDescending(u => u.WeekScore).ThenBy(u => u.Name, StringComparer.Ordinal).ToList();
            JObject reply = Ok();
            if (withList)
            {
                JArray list = new JArray();
                for (int i = 0; i < ranked.Count; i++)
                {
                    list.Add(Item(ranked[i], i + 1, caller));
                }
                reply["scoreInWeek"] = list;
            }
            int mine = caller == null ? -1 : ranked.IndexOf(caller);
            if (mine >= 0)
            {
                reply["myRank"] = Item(caller, mine + 1, caller);
            }
            return reply;
        }

        private static JObject Item(User user, int rank, User caller)
        {
            return new JObject { ["rank"] = rank, ["score"] = user.WeekScore, ["name"] = user.Name, ["isMySelf"] = user == caller };
        }

        /// <summary>
        /// Accepts a receipt only when the store stand-in issued its purchase token for a paid
        /// purchase.
        /// </summary>
        private static object Payment(Dictionary<string, string> fields)
        {
            if (!StoreReceipts.IsIssued(Field(fields, "receipt")))
            {
                return Error("invalid_receipt", "The receipt was not issued by the store");
            }
            return Ok();
        }
    }
}
