/*
 * Request and response types for syncing the save with the server. The upload request serializes
 * the current SGStorage.Data under "game_data". A successful get response stores the threshold and
 * replaces the local save only when the server copy has a higher version.
 */
using UnityEngine;
using System;
using SeltaDor.RestfulClient;
using SeltaDor.Encryption;

namespace SeltaDor.RestfulClient.Game
{
	public class RequestUploadGameData : SGRestRequestBase
	{
		public RequestUploadGameData() : base("game/upload",true,RequestMethod.POST){
			
		}

		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("game_data")]
		public SGStorageData GameData{
			get{
				return SGStorage.Data;
			}
			private set{}
		}

	}

	public class RequestGetGameData : SGRestRequestBase
	{
		public RequestGetGameData() : base("game/get",true,RequestMethod.POST){
			
		}
	}	
	
	public class ResponseGetGameData : SGRestResponseBase
	{
		public ResponseGetGameData () {

		}
		
		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("game_data_threshhold")]
		public float GameDataThreshHold{
			get;set;
		}

		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("version_threshhold")]
		public int VersionThreshHold{
			get;set;
		}

		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("game_data")]
		public SGStorageData GameData{
			get;set;
		}

		public override void ReceivedData ()
		{
			base.ReceivedData ();
			if(StatusCode == ResponseStatus.SUCCESS)
			{
				// The threshold is saved on every successful reply, even when the local save is
				// kept.
				SecurePlayerPrefs.SetFloat("GameDataThreshHold",GameDataThreshHold,"YOUR_ENCRYPTION_KEY");
				// Game Data; a reply without any, as for a new account, leaves the local save.
				if (GameData != null && GameData.Version > SGStorage.Data.Version)
				{
					SGStorage.SetGameData(GameData);
				}
			}
		}
	}
}
