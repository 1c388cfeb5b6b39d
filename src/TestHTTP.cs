/*
 * Debug IMGUI panel, redrawn by Unity on every OnGUI pass, that triggers Facebook login, server
 * authorization, and save upload and download. When the debug toggle is on, it also shows tokens
 * and a toolbar that switches between login, token-validation and purchase-test tools. The fields
 * keep UI selections and last results between passes, and request callbacks write into them for
 * later frames to display.
 */
using UnityEngine;
using SeltaDor.RestfulClient;

public class TestHTTP : MonoBehaviour {
	
	/// <summary>
	/// Toolbar index: 0 shows Authorize, 1 shows ValidateToken, and any other value shows the IAP
	/// tool.
	/// </summary>
	private int toolId = 0;
	private int selectLoginId = 0;
	private string[] toolStrings = new string[]{"Authorize","ValidateToken", "Test IAP"};
	
	private string[] loginMethod = new string[]{"RALNEREX","FACEBOOK"};
	private string error = string.Empty;
	
	private int selectedPlatform = 0;
	private string[] platforms = new string[]{"Android", "iOS"};
	
	private string result = "0";
	
	private string productId = string.Empty;
	private string package_name = string.Empty;
	private string purchaseToken = string.Empty;
	
	private string purchaseValidateResult = string.Empty;
	
	private bool isDebug = true;
	
	/// <summary>
	/// Authorize value or Clear Authorize Token.
	/// </summary>
	private void Authorize()
	{
		GUILayout.Label("Authorize");
		if(!SGMemorize.IsAuthorize)
		{
			selectLoginId = GUILayout.Toolbar(selectLoginId, loginMethod);
			RequestAuthorize.AuthorizeProvider provider;
			string token = string.Empty;
			
				// Both providers send the same token string; only the provider enum follows the
				// toolbar choice, with 0 picking RALNEREX.
				provider = selectLoginId == 0 ? RequestAuthorize.AuthorizeProvider.RALNEREX : RequestAuthorize.AuthorizeProvider.FACEBOOK;
				token = "YOUR_FACEBOOK_TOKEN";
			
			if(GUILayout.Button("Send Request Login"))
			{
				SGRestRequestManager.Instance.Authorize(RequestAuthorize.Grant.Password,provider,token, (ResponseGetToken res)=>{
					// Runs when the reply arrives. Success is judged by SGMemorize.IsAuthorize
					// rather than by the response; otherwise the server's error and description
					// are shown.
					error = string.Empty;
					if(SGMemorize.IsAuthorize)
					{
						error = "Login ok";
					}
					else
					{
						error = res.error + ": " + res.error_description;
					}
				});
				
			}
		}
		else
		{
			if(GUILayout.Button("Logout"))
			{
				SGMemorize.ClearAuthorizeToken();
			}
		}
		GUILayout.Label(error);
	}
	
    private void IAP()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Platform");
		selectedPlatform = GUILayout.Toolbar(selectedPlatform, platforms);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Product Id");
		productId = GUILayout.TextField(productId);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Package Name");
		package_name = GUILayout.TextField(package_name);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Purchase Token");
        purchaseToken = GUILayout.TextField(purchaseToken, GUILayout.MaxHeight(120), GUILayout.MaxWidth(200));  
		GUILayout.EndHorizontal();
		
		// Index 1 maps to iOS and 0 to Android, which picks the "/apple" or "/google" validation
		// path.
		RuntimePlatform platform = selectedPlatform == 1 ? RuntimePlatform.IPhonePlayer:RuntimePlatform.Android;
		
		if(GUILayout.Button("Test IAP Purchase"))
		{
			// A new request is built from the current text-field values on each press; the result
			// label shows only the status code.
			SGRestRequestManager.Instance.SendRequest<SGRestResponseBase>(new RequestValidatePurchase(platform,productId,package_name,purchaseToken), (SGRestResponseBase res)=>{
				
				purchaseValidateResult = "Purcharse Validate Result: " + res.StatusCode.ToString();
				
			});
		}
		GUILayout.Label(purchaseValidateResult);
    }
	/// <summary>
	/// Test APIs validate token
	/// </summary>
	private void ValidateToken()
	{
		if(GUILayout.Button("Validate Token"))
		{
			// The callback ignores the reply, so this tool displays nothing.
			SGRestRequestManager.Instance.ValidateToken((SGRestResponseBase res)=>{});
		}
	}
	
	void OnGUI()
	{
		if (FB.IsLoggedIn){
			if (GUILayout.Button("Logout Facebook")){
				SNSController.LogoutFacebook();
			}
		}
		else{
			if (GUILayout.Button("Login Facebook")){
				SNSController.LoginFacebook();
			}
		}

		if (GUILayout.Button("ValidateAndAuthorize")){
			MiteNixModule.ValidateAndAuthorize();
		}

		if (GUILayout.Button("UploadGameData")){
			// Upload and download run only after ValidateAndAuthorizeResult reports success; a
			// false result does nothing.
			MiteNixModule.ValidateAndAuthorizeResult((isOK)=>{ if (isOK){ MiteNixModule.UploadGameData(); } });
		}

		if (GUILayout.Button("DownloadGameData")){
			MiteNixModule.ValidateAndAuthorizeResult((isOK)=>{ if (isOK){ MiteNixModule.DownloadGameData(); } });
		}
		if (GUILayout.Button("TMP")){
		}

		GUILayout.Box("Debug");
		isDebug = GUILayout.Toggle(isDebug, new GUIContent("Debug? "));
		// Returning here skips the token labels and tool panels, while the buttons above have
		// already been drawn.
		if (!isDebug)
		{
			return;
		}

		if (FB.IsLoggedIn){
			GUILayout.Label("FacebookProfile ID: " + FB.UserId);
		}
		GUILayout.Label("APIs AccessToken: " + SGMemorize.AccessToken);
		GUILayout.Label("APIs RefreshToken: " + SGMemorize.RefreshToken);
		GUILayout.Label("Server: " + SGRestfulSettings.Server);
		
		toolId = GUILayout.Toolbar(toolId,toolStrings);
		
		if(toolId == 0)
		{
			Authorize();
		}
		else if(toolId == 1)
		{
			ValidateToken();
		}else{
			IAP();
		}
		

		
	}
}
