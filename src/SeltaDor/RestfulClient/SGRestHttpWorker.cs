/*
 * Runs one HTTP request through Unity's WWW class inside a coroutine and reports the error text
 * and the body to a callback. A caller adds this component, sets HttpMethod, then calls
 * SendMessageToServer. When the request finishes the callback runs and the component removes
 * itself, so each worker serves a single request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace SeltaDor.RestfulClient
{
    public class SGRestHttpWorker : MonoBehaviour
    {
        /// <summary>
        /// Must be set before SendMessageToServer; a GET sends only the URL and drops the form.
        /// </summary>
        public SGRestRequestBase.RequestMethod  HttpMethod;

        WWW www;

        void Awake()
        {
            DontDestroyOnLoad(this);
        }

        public void SendMessageToServer(string inURL, WWWForm postData, Action<string, string> inEvent)
        {
            // start a coroutine to do the work of encoding the message
            StartCoroutine(SendMessageAsync(inURL, postData, inEvent, new Dictionary<string, string>()));
        }

        /// <summary>
        /// SendMessageToServer always passes a non-null, empty dictionary, so for POST the branch
        /// with headers is taken; the plain-form branch runs only when headers is null.
        /// </summary>
        IEnumerator SendMessageAsync(string inURL, WWWForm wwwForm, Action<string, string> inEvent, Dictionary<string, string> headers = null)
        {
            if(HttpMethod == SGRestRequestBase.RequestMethod.GET)
            {
                www = new WWW(inURL);
            }
            else if(headers != null)
            {
                www = new WWW(inURL, wwwForm.data, headers);
            }
            else
            {
                www = new WWW(inURL, wwwForm);
            }

            yield return www;

            if(www.isDone)
            {
                if(inEvent != null)
                {
                    inEvent(www.error, www.text);
                }

                // The component is removed only after isDone, so the callback has already fired by
                // then.
                Destroy(this);
            }
        }

        void Log(string inURL, WWWForm wwwForm, Dictionary<string, string> headers)
        {
            string message    = "SendMessageToServer: " + inURL;
            if(wwwForm != null)
            {
                message   += ", requestData " + wwwForm.data.Length + " bytes";
            }
            if(headers != null)
            {
                message   += "\nHEADERs";
                foreach(var pair in headers)
                {
                    message += '\n' + pair.Key + ": " + pair.Value;
                }
            }
        }
    }
}
