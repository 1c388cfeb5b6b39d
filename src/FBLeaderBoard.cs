/*
 * Wraps the Facebook Graph API score endpoints: it reads the logged-in user's own score, posts a
 * new score once the Soomla Facebook provider grants publish permission, and fetches a score board
 * for an app id. SetHighScore chains GetScore into SetScore and posts only when the new score is
 * higher. Results are cached in the static Score and _userFriendPoints and shared across calls.
 * Every call is asynchronous and reports through its optional callback, and a call made while not
 * logged in returns early.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Soomla.Profile;
using Pathfinding.Serialization.JsonFx;

public sealed class FBLeaderBoard
{
	#region POINTS

	public const string OWNER_POINT_URL = "me/scores?fields=score";

	/// <summary>
	/// {0} is filled with the app id by GetBoard; the LIMIT variant adds {1} for the number of
	/// rows.
	/// </summary>
	public static string LEADER_BOARD_POINT = "{0}/scores?fields=user,score";

	public static string LEADER_BOARD_POINT_LIMIT = "{0}/scores?fields=user,score&limit={1}";

	/// <summary>
	/// Last own score parsed by GetScore, or 0 when the response held no entries.
	/// </summary>
	public static int Score { get; private set; }

	private static FBScoreDataList _userFriendPoints;

	/// <summary>
	/// Created lazily, so callers get an empty list instead of null before any board fetch
	/// succeeds.
	/// </summary>
	public static FBScoreDataList UserFriendPoints {
		get {
			if (_userFriendPoints == null) {
				_userFriendPoints = new FBScoreDataList ();
			}
			return _userFriendPoints;
		}
	}

	/// <summary>
	/// Example: the server holds 120. With score 150, SetScore posts and the callback gets 150
	/// whatever the post result. With score 100 nothing is posted and the callback gets 120. When
	/// not logged in, GetScore never calls back, so neither the post nor this callback happens.
	/// </summary>
	public static void SetHighScore (int score, Action<int> callback = null)
	{
		GetScore (delegate(int rs) {
			if (score > rs) {
				SetScore (score, delegate(bool setRs) {
					if (callback != null) {
						callback (score);
					}
				});
			} else {
				if (callback != null) {
					callback (rs);
				}
			}
		});
	}

	public static void SetScore (int score, Action<bool> callback = null)
	{
		if (!FB.IsLoggedIn) {
			return;
		}
		FBSocialProvider sc = SoomlaProfile.GetSocialProvider (Provider.FACEBOOK) as FBSocialProvider;
		if (sc == null) {
			return;
		}
		// The POST runs only inside the permission-granted delegate. The error delegate reports
		// true only when err is empty.
		sc.checkPermission ("publish_actions", delegate() {
			Dictionary<string, string> param = new Dictionary<string, string> ();
			param.Add ("score", score.ToString ());
			FB.API (OWNER_POINT_URL, Facebook.HttpMethod.POST, delegate(FBResult result) {
				// A null result returns without invoking the callback.
				if (result == null) {
					return;
				}
				if (callback != null) {
					callback (string.IsNullOrEmpty (result.Error));
				}
			}, param);
		}, delegate(string err) {
			if (callback != null) {
				callback (string.IsNullOrEmpty (err));
			}
		});
	}

	public static void GetScore (Action<int> callback = null)
	{
		if (!FB.IsLoggedIn) {
			return;
		}
		FB.API (OWNER_POINT_URL, Facebook.HttpMethod.GET, delegate(FBResult result) {
			if (result == null) {
				return;
			}
			if (string.IsNullOrEmpty (result.Error)) {
				try {
					var re = JsonReader.Deserialize<FBScoreDataList> (result.Text);
					// The first entry in data is taken as the user's own score.
					Score = re.data == null || re.data.Count == 0 ? 0 : re.data [0].score;
				} catch (Exception) {
					// The finally block still runs after this return, so the callback receives the
					// previous Score.
					return;
				} finally {
					if (callback != null) {
						callback (Score);
					}
				}
			} else {
				if (callback != null) {
					callback (Score);
				}
			}
		}, (Dictionary<string, string>)null);
	}

	public static void GetBoard (string fbAppId, int numOfResult, Action<FBScoreDataList> callback = null)
	{
		if (!FB.IsLoggedIn) {
			if (callback != null) {
				callback (null);
			}
			return;
		}
		// A numOfResult of 0 means no limit. Example: ("123", 10) gives
		// "123/scores?fields=user,score&limit=10".
		string url = numOfResult == 0 ? string.Format (LEADER_BOARD_POINT, fbAppId) : string.Format (LEADER_BOARD_POINT_LIMIT, fbAppId, numOfResult);

		FB.API (url, Facebook.HttpMethod.GET, delegate(FBResult result) {
			if (result == null) {
				if (callback != null) {
					callback (null);
				}
				return;
			}
			if (string.IsNullOrEmpty (result.Error)) {
				try {
					// If deserialization yields null, the UserFriendPoints getter recreates an
					// empty list.
					_userFriendPoints = JsonReader.Deserialize<FBScoreDataList> (result.Text);
				} catch (Exception) {
					// The finally block still runs, so the callback gets the previously cached
					// list, or an empty one.
					return;
				} finally {
					if (callback != null) {
						callback (UserFriendPoints);
					}
				}
			} else {
				if (callback != null) {
					callback (UserFriendPoints);
				}
			}
		}, (Dictionary<string, string>)null);
	}

	#endregion POINTS
}
