/*
 * Base class for request payloads. The public members of a subclass that lack JsonIgnore are
 * serialized to JSON and then turned into POST form fields or GET query parameters. GetData must
 * run before Path is read, because for GET it fills ExPath. Path then joins ExPath to the base
 * path along with the optional access token.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SeltaDor.RestfulClient;

using Pathfinding.Serialization.JsonFx;

using System.Text.RegularExpressions;
using System.Globalization;

using SimpleJSON;

namespace SeltaDor.RestfulClient
{
    public class SGRestRequestBase
    {
        public enum RequestMethod
        {
            GET,
            POST
        }

        /// <summary>
        /// With the defaults, a request is a POST to an empty path with no token.
        /// </summary>
        protected SGRestRequestBase(string path = "", bool authen = false, RequestMethod method = RequestMethod.POST)
        {
            this.isAuth     = authen;
            this.path       = path;
            HttpMethod      = method;
        }

        private string path = string.Empty;
        /// <summary>
        /// JsonIgnore keeps routing data out of the serialized payload, so only the fields of
        /// subclasses become form fields or query parameters.
        /// </summary>
        [JsonIgnore]
        public RequestMethod HttpMethod;
        private bool isAuth;

        [JsonIgnore]
        public string Path
        {
            get
            {
                string extPath  = path;
                extPath += string.IsNullOrEmpty(ExPath) ? string.Empty : ExPath;
                // ExPath comes before the token: path "a", ExPath "?b=1" and auth give
                // "a?b=1&access_token=" followed by the token.
                extPath += isAuth ? (extPath.Contains("?") ? "&" : "?") + "access_token=" + SGMemorize.AccessToken : string.Empty;
                return extPath;
            }
        }

        /// <summary>
        /// Starts null and is built up by GetData for GET requests, for example
        /// "?id=5&amp;name=a%20b".
        /// </summary>
        [JsonIgnore]
        protected string ExPath {get;set;}

        private WWWForm form;
        public WWWForm Form
        {
            get
            {
                // Created once on first use, so every later AddField goes to the same form.
                if(form == null) form = new WWWForm();
                return form;
            }
        }

        public WWWForm GetData()
        {
            var str = string.Empty;
            try
            {
                str = JsonWriter.Serialize(this);
                str = Regex.Replace(str, @"\\[Uu]([0-9A-Fa-f]{4})",
                    m => char.ToString((char) ushort.Parse(m.Groups[1].Value, NumberStyles.AllowHexSpecifier)));
                var obj = (JSONClass)JSON.Parse(str);


                // For POST, each top-level JSON key becomes one form field. The branches below are
                // tried in order, and the first match picks the text.
                if(this.HttpMethod == RequestMethod.POST)
                {
                    foreach(var pair in obj.Dictionary)
                    {
                        var fieldValue = string.Empty;

                        if(pair.Value == null)
                        {
                        }
                        else if(!string.IsNullOrEmpty(pair.Value.Value))
                        {
                            // Strings and numbers carry non-empty text, so a number such as 42 is
                            // sent as "42" by this branch.
                            fieldValue = pair.Value.Value;
                        }
                        else if(pair.Value.AsObject != null)
                        {
                            fieldValue = pair.Value.AsObject.ToString();
                        }
                        else if(pair.Value.AsArray != null)
                        {
                            fieldValue = pair.Value.AsArray.ToString();
                        }
                        else if(pair.Value.AsDouble != 0)
                        {
                            fieldValue = "" + pair.Value.AsDouble;
                        }
                        else if(pair.Value.AsFloat != 0)
                        {
                            fieldValue = "" + pair.Value.AsFloat;
                        }
                        else if(pair.Value.AsInt != 0)
                        {
                            fieldValue = "" + pair.Value.AsInt;
                        }
                        else
                        {
                            fieldValue = pair.Value.AsBool + "";
                        }
                        this.Form.AddField(pair.Key, fieldValue);
                    }
                }
                else
                {
                    // Each key becomes a query pair; the first pair starts with "?" and the rest
                    // with "&". Fields id=5 and name "a b" give "?id=5&name=a%20b".
                    foreach(var pair in obj.Dictionary)
                    {
                        
                        var value       = string.IsNullOrEmpty((string)pair.Value) ? pair.Value.ToString() : pair.Value.Value;
                        // access_token is skipped here because Path appends the token itself when
                        // the request is authenticated.
                        if(pair.Key != "access_token")
                        {                        
                            ExPath  += (ExPath != null && ExPath.Contains("?") ? "&" : "?") + pair.Key + "=" + Uri.EscapeDataString(value);
                        }
                    }
                }
            }
            catch(Exception)
            {
            }
            // Any failure while serializing or parsing is swallowed above. This field is added
            // after the try for both methods, so every returned form carries the runtime platform
            // name next to whatever fields were added before a failure.
            Form.AddField("_platform", Application.platform.ToString());
            return Form;
        }

        #region Overrides

        public override string ToString()
        {
            return string.Format("[RequestBase: Path={0}, Form={1}]", Path, Form);
        }

        #endregion
    }
}
