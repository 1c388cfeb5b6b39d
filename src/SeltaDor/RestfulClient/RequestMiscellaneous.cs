/*
 * Miscellaneous server calls. The review-status and version checks copy the server's review flags
 * into GameConst. The version check also compares the server version with the build's and
 * refreshes the main-menu multiplayer button. The token check sends the stored access token.
 */
using UnityEngine;
using System;

namespace SeltaDor.RestfulClient
{
	public class RequestCheckReviewMode : SGRestRequestBase
	{
		public RequestCheckReviewMode() : base("review_status",false,RequestMethod.GET)
		{
		}
	}
	
	public class ResponseCheckReviewMode : SGRestResponseBase
	{
		public ResponseCheckReviewMode(){}

		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("isReview")]
		public bool IsReview{get;set;}
		
		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("isIOSReview")]
		public bool IsIOSReview{get;set;}
		
		public override void ReceivedData (){
			base.ReceivedData();
			// Both flags are assigned straight from the reply and overwrite any earlier values,
			// including those set by the version check.
			GameConst.NOT_IN_REVIEW = IsReview;
			GameConst.IN_REVIEW_IOS = IsIOSReview;
		}
	}

	public class RequestCheckUpdate : SGRestRequestBase
	{
		public RequestCheckUpdate() : base("game/version",true,RequestMethod.POST)
		{
			
		}
		
		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("version")]
		public string Version{
			get{
				// Always sends GameConst.GAME_VERSION ("1.3").
				return GameConst.GAME_VERSION;
			}
			private set{}
		}
	}
	
	public class ResponseCheckUpdate : SGRestResponseBase
	{
		public ResponseCheckUpdate(){}
		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("version")]
		public string Version{get;set;}
		
		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("isReview")]
		public bool IsReview{get;set;}
		
		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("isIOSReview")]
		public bool IsIOSReview{get;set;}
		
		[Pathfinding.Serialization.JsonFx.JsonIgnoreAttribute]
		public float FloatVersion{get{
				// Null or empty gives 1. An unparsable string gives 0, because TryParse zeroes
				// val. The dot is the decimal mark whatever the device's culture.
				float val = 1; //default version
				if (!string.IsNullOrEmpty(Version))
				{
					float.TryParse(Version, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out val);
				}
				return val;
			}}
		
		[Pathfinding.Serialization.JsonFx.JsonIgnoreAttribute]
		public bool IsValid{get{
				// Valid when the server's version is not above the build's. With a build float of
				// 1.3, a reply of "1.2" or "1.3" is valid and "1.4" is not. A missing version
				// reads as 1 and an unparsable one as 0, so both pass.
				return FloatVersion <= GameConst.GAME_VERSION_FLOAT;
			}}
		
		
		public override void ReceivedData (){
			base.ReceivedData();
			GameConst.NOT_IN_REVIEW = IsReview;
			GameConst.IN_REVIEW_IOS = IsIOSReview;
			// Requires MainMenu.instance to be set when the reply arrives; the button refresh
			// happens whatever the version result.
			MainMenu.instance.SetupMultiplayBtn();
			if(!IsValid)
			{
				
			}
		}
	}

	public class RequestValidateToken : SGRestRequestBase
	{
		public RequestValidateToken() : base("oauth2/validate",true,RequestMethod.GET)
		{
			
		}
		
		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("access_token")]
		public string AccessToken{
			get{
				// Read from SGMemorize when serialized, so the currently stored token is sent.
				return SGMemorize.AccessToken;
			}
			private set{}
		}
	}

}
