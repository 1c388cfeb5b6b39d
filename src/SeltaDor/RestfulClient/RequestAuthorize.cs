/*
 * Builds the OAuth2 token request body and handles its reply. RequestAuthorize posts to the oauth2
 * path and fills grant_type, client and user fields according to the chosen grant; the refresh
 * grant reads the stored refresh token from SGMemorize. ResponseGetToken writes the new tokens
 * back to SGMemorize, so a refresh request depends on an earlier successful response having saved
 * one.
 */
namespace SeltaDor.RestfulClient
{
    public class RequestAuthorize : SGRestRequestBase
    {
        public enum Grant
        {

            /// <summary>
            /// https://tools.ietf.org/html/rfc6749#section-1.3.3
            /// </summary>
            Password = 1,

            /// <summary>
            /// https://tools.ietf.org/html/rfc6749#section-1.5
            /// </summary>
            RefreshToken = 2
        }
        public enum AuthorizeProvider
        {
            RALNEREX = 1,
            FACEBOOK = 2,

        }
        /// <summary>
        /// Only the grant shapes the body: Password sets grant_type to password, RefreshToken sets
        /// refresh_token and copies in the stored token, and any other value leaves GrantType null.
        /// The username comes from SNSController whatever the grant.
        /// </summary>
        public RequestAuthorize(RequestAuthorize.Grant grant_type, RequestAuthorize.AuthorizeProvider provider, string provider_id)
            : base("oauth2", false, SGRestRequestBase.RequestMethod.POST)
        {
            UserName = SNSController.FacebookFullName;
            ProviderId = provider_id;
            if(grant_type == Grant.Password)
            {
                GrantType = "password";
            }
            else if(grant_type == Grant.RefreshToken)
            {
                GrantType = "refresh_token";
                RefreshToken = SGMemorize.RefreshToken;
            }
            ClientId = "unity";
            ClientSecret = "YOUR_CLIENT_SECRET";
        }
        [Pathfinding.Serialization.JsonFx.JsonName("grant_type")]
        public string GrantType { get; private set; }

        [Pathfinding.Serialization.JsonFx.JsonName("client_id")]
        public string ClientId { get;private set; }

        [Pathfinding.Serialization.JsonFx.JsonName("client_secret")]
        public string ClientSecret { get;private set; }

        [Pathfinding.Serialization.JsonFx.JsonName("username")]
        public string UserName { get;private set; }

        /// <summary>
        /// The provider id is serialized under the password key, so the password grant sends it as
        /// the password.
        /// </summary>
        [Pathfinding.Serialization.JsonFx.JsonName("password")]
        public string ProviderId { get;private set; }

        [Pathfinding.Serialization.JsonFx.JsonName("refresh_token"), Pathfinding.Serialization.JsonFx.JsonOptIn]
        public string RefreshToken { get;private set; }
    }

    public class ResponseGetToken : SGRestResponseBase
    {
        public ResponseGetToken()
        {

        }
        /// <summary>
        /// token maps to access_token. expires_in is held only on this object, because ReceivedData
        /// saves the two tokens but not the lifetime.
        /// </summary>
        [Pathfinding.Serialization.JsonFx.JsonName("access_token")]
        public string token { get; set; }

        [Pathfinding.Serialization.JsonFx.JsonName("refresh_token")]
        public string refresh_token { get; set; }

        [Pathfinding.Serialization.JsonFx.JsonName("expires_in")]
        public int expires_in { get; set; }

        /// <summary>
        /// On success, overwrites both stored tokens and saves them together, so a missing
        /// refresh_token in the response clears the stored one; an error reply keeps them.
        /// </summary>
        public override void ReceivedData()
        {
            if(StatusCode != ResponseStatus.SUCCESS)
                return;
            SGMemorize.AccessToken = token;
            SGMemorize.RefreshToken = refresh_token;
            SGMemorize.Save();
        }
    }
}
