/*
 * Holds the server endpoint as a Unity asset and builds the base URL that request paths are
 * appended to.
 */
using System;
using UnityEngine;

namespace SeltaDor.RestfulClient
{
    public class SGRestfulSettings : ScriptableObject
    {
        public enum EnvironmentMode
        {
            LOCAL,
            DEV,
            REAL,
            OTHER
        }

        private const string PROTOCOL_HTTPS             = "https";
        private const string PROTOCOL_HTTP              = "http";

        private const string SETTING_ASSET_NAME         = "RestfulSettings";
        private const string SETTING_ASSET_PATH         = "SeltaDors/SGRestClient/Resources";
        private const string SETTING_ASSET_EXTENSION    = ".asset";

        private static SGRestfulSettings _instance;
        /// <summary>
        /// On first use, loads the asset named RestfulSettings from a Resources folder. Without
        /// one, an in-memory default with no host and port 0 is made. The result is cached either
        /// way.
        /// </summary>
        public static SGRestfulSettings Instance
        {
            get
            {
                if(!_instance)
                {
                    _instance   = Resources.Load<SGRestfulSettings>(SETTING_ASSET_NAME);

                    if(!_instance)
                    {
                        _instance   = CreateInstance<SGRestfulSettings>();
                    }
                }
                return _instance;
            }
        }


        public EnvironmentMode Environment;
        public string RemoteName;
        public int RemotePort;
        public bool IsSecure;

        public string Protocol
        {
            get
            {
                if(this.IsSecure)   return PROTOCOL_HTTPS;
                return PROTOCOL_HTTP;
            }
        }

        public static string Server
        {
            get
            {
                return string.Format("{0}://{1}:{2}/", Instance.Protocol, Instance.RemoteName, Instance.RemotePort);
            }
        }
    }
}
