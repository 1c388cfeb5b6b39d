/*
 * Builds a purchase-validation request whose path is "payment" plus a store suffix chosen from the
 * platform. It carries the product, package and receipt token, and the login state at
 * construction.
 */
using UnityEngine;
using SeltaDor.RestfulClient;

namespace SeltaDor.RestfulClient
{
	public class RequestValidatePurchase : SGRestRequestBase
	{
		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("productId")]
		public string productId;
		
		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("packageName")]
		public string packageName;
		
		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("receipt")]
		public string purchaseToken;
		
		
		public RequestValidatePurchase(RuntimePlatform platform, string productId,  string packageName, string purchaseToken) :
		base("payment",true,SGRestRequestBase.RequestMethod.POST){
			// iOS maps to "/apple"; Android and every other platform map to "/google".
			if(platform == RuntimePlatform.IPhonePlayer)
			{
				ExPath += "/apple";
			}else if(platform == RuntimePlatform.Android)
			{
				ExPath += "/google";
			}else{
				ExPath += "/google";
			}
			this.productId = productId;
			this.packageName = packageName;
			this.purchaseToken = purchaseToken;
			
			// Captured once here, so a later login or logout doesn't change what this request
			// sends.
			IsLoggedIn = SGMemorize.IsAuthorize;
		}
		
		[Pathfinding.Serialization.JsonFx.JsonNameAttribute("isLoggedIn")]
		public bool IsLoggedIn { get; private set; }
	}
}
