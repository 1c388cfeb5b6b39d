/*
 * Leaderboard request and response shapes: a score push, a weekly ranking fetch and a combined
 * push-and-rank call. Each request is bound to a server path, and JsonFx maps its properties and
 * fields to and from JSON.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using SeltaDor.Encryption;

namespace SeltaDor.RestfulClient
{
	public class RequestPushScore : SGRestRequestBase{
		
		public RequestPushScore(int score) : base("leaderboard/push",true,RequestMethod.POST)
		{
			Score = score;
		}
		
		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("score")]
		public int Score{get; private set;}
		
		public override string ToString()
		{
			return string.Format("[RequestPushScore] score: " + Score);
		}
	}
	
	public class ResponsePushScore : SGRestResponseBase
	{
		public int newHighScore;
	}
	
	public class RequestScoreInWeek : SGRestRequestBase{
		
		/// <summary>
		/// With auth, the ranking is fetched by an authenticated POST; without it, by an
		/// unauthenticated GET to the same "leaderboard" path.
		/// </summary>
		public RequestScoreInWeek(bool auth = false) : base("leaderboard",auth,auth ? RequestMethod.POST:RequestMethod.GET)
		{
		}
	}
	
	public class ResponseScoreInWeek : SGRestResponseBase
	{
		public List<Item> scoreInWeek;
		public Item myRank;
		
		
		public class Item
		{
			public int rank;
			public int score;
			public string name;
			public string avatar;
			public bool isMySelf;
			
			public override string ToString()
			{
				// Gives rank, score, name and avatar separated by tabs; isMySelf is left out.
				return string.Format("{0}\t{1}\t{2}\t{3}", rank, score, name, avatar);
			}
		}
	}

	public class RequestPushAndGetInWeekScore : SGRestRequestBase{
		
		public RequestPushAndGetInWeekScore(int score) : base("leaderboard/push-and-get-rank-in-week",true,RequestMethod.POST)
		{
			Score = score;
		}
		
		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("score")]
		public int Score{get; private set;}
		
		public override string ToString()
		{
			return string.Format("[RequestPushScoreAndGetInWeekScore] score: " + Score);
		}
	}
}
