/*
 * Base class for deserialized replies: code, error and error_description are filled from the JSON
 * reply, and StatusCode casts code to ResponseStatus.
 */
using UnityEngine;
using SeltaDor.RestfulClient;

namespace SeltaDor.RestfulClient
{
    public class SGRestResponseBase
    {
        public SGRestResponseBase()
        {
        }

        #region Properties
        public int code {get;set;}
        public string error {get;set;}
        public string error_description {get;set;}

        public ResponseStatus StatusCode
        {
            get
            {
                return (ResponseStatus) this.code;
            }
        }
        #endregion

        /// <summary>
        /// Hook run after a reply is parsed, except for HTTP_INVALID_TOKEN replies.
        /// </summary>
        public virtual void ReceivedData() { }

        #region Overrides

        public override string ToString()
        {
            return string.Format("[ResponseBase: StatusCode={0}]", StatusCode);
        }

        #endregion
    }
}
