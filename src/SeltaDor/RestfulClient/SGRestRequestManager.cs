/*
 * Queues REST requests and sends them one at a time from Update. The unit at the head is peeked
 * and sent through a new SGRestHttpWorker, then held as the waiting unit until its reply arrives
 * or REQUEST_TIME_OUT seconds pass. Only then is its Response run and the unit dequeued, so a unit
 * in flight stays at the head of the queue. Each RequestUnit parses the reply into its response
 * type R. It then hands the callback either that response or a new R that holds only a FAIL code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SeltaDor.RestfulClient
{
    /// <summary>
    /// Lets units with different response types share one queue. The worker callback writes
    /// IsReceivedMessage and MessageData, and the manager's Update reads them.
    /// </summary>
    internal abstract class AbstractRequestUnit
    {
        public SGRestRequestBase.RequestMethod  HttpMethod  {get; set;}
        public SGRestRequestManager             Context     {get; protected set;}
        public bool                             IsReceivedMessage   {get; protected set;}
        public SGRestRequestBase                RequestData {get; protected set;}
        public string                           MessageData {get; protected set;}

        public abstract void Send();
        public abstract void Response();
        public abstract void OnResponse(string inErrorMessage, string inResult);
        public abstract void OnResponseError(ResponseStatus status = ResponseStatus.FAIL);
    }

    internal class RequestUnit<R> : AbstractRequestUnit where R : SGRestResponseBase
    {
        private Action<R> callback;

        public RequestUnit(SGRestRequestBase requestData, Action<R> inCallback, SGRestRequestManager context)
        {
            this.Context        = context;
            this.RequestData    = requestData;
            this.callback       = inCallback;
        }

        public override void Send ()
        {
            // Adds one worker component per request to the manager's own GameObject; the worker
            // removes itself after calling OnResponse.
            var httpWorker      = this.Context.gameObject.AddComponent<SGRestHttpWorker>();
            httpWorker.HttpMethod   = this.HttpMethod;
            if(httpWorker != null)
            {
                // GetData must come before Path is read, because for GET it writes the query
                // string into ExPath, which Path appends.
                var wwwForm               = this.RequestData.GetData();
                httpWorker.SendMessageToServer(SGRestfulSettings.Server + this.RequestData.Path, wwwForm, OnResponse);
            }
        }

        /// <summary>
        /// Runs from the worker coroutine and only records the reply; the callback waits until
        /// Update calls Response.
        /// </summary>
        public override void OnResponse (string inErrorMessage, string inResult)
        {
            this.IsReceivedMessage      = true;
            this.MessageData            = inResult;
            // A non-null error discards the body, so Response later reports FAIL instead of
            // parsing it.
            if(inErrorMessage != null)
            {
                // something interval wrong
                this.MessageData        = null;
                    return;
            }
        }

        /// <summary>
        /// Called from Update after a reply or on timeout. On timeout MessageData is still null, so
        /// control falls through to OnResponseError. Nothing runs when there is no callback, as for
        /// SendMessage.
        /// </summary>
        public override void Response ()
        {
            if(callback != null)
            {
                try
                {
                    if(!string.IsNullOrEmpty(this.MessageData))
                    {
                            var response = new Pathfinding.Serialization.JsonFx.JsonReader(this.MessageData).Deserialize(typeof(R)) as R;
                            if(response != null)
                            {
                                // An invalid-token reply clears the stored token and goes to the
                                // callback without ReceivedData being called.
                                if(response.StatusCode == ResponseStatus.HTTP_INVALID_TOKEN)
                                {
                                    SGMemorize.ClearAuthorizeToken();
                                    callback(response);
                                }
                                else
                                {
                                    response.ReceivedData();
                                    callback(response);
                                }
                                return;
                            }
                    }
                    // Reached for an empty body or one that does not deserialize as R.
                    this.OnResponseError(ResponseStatus.FAIL);
                }
                catch(Exception)
                {
                    this.OnResponseError(ResponseStatus.FAIL);
                }
            }
        }

        public override void OnResponseError (ResponseStatus status = ResponseStatus.FAIL)
        {
            // R needs a public parameterless constructor; the new instance carries only code, with
            // the error fields left unset.
            var resp    = Activator.CreateInstance<R>();
            resp.code   = (int)status;

            if(callback != null)
            {
                callback(resp);
            }
        }
    }

    public class SGRestRequestManager : SingletonMono<SGRestRequestManager>
    {
        /// <summary>
        /// Seconds of unscaled time that Update waits for a reply; a unit with no reply by then
        /// gets FAIL.
        /// </summary>
        public const float REQUEST_TIME_OUT = 3;

        private Queue<AbstractRequestUnit> queueNetworkMessageUnit  = new Queue<AbstractRequestUnit>();
        private AbstractRequestUnit waitToResponseUnit  = null;

        /// <summary>
        /// Countdown for the request in flight. It is reset on each send and lowered each frame
        /// only while the queue is non-empty.
        /// </summary>
        public float time;

        /// <summary>
        /// Only enqueues; nothing is sent until a later Update.
        /// </summary>
        public void SendRequest<R>(SGRestRequestBase request, Action<R> onResp) where R : SGRestResponseBase
        {
            AbstractRequestUnit requestUnit = new RequestUnit<R>(request, onResp, this);
            requestUnit.HttpMethod          = request.HttpMethod;
            queueNetworkMessageUnit.Enqueue(requestUnit);
        }

        // for send to service without callback
        public void SendMessage(SGRestRequestBase request)
        {
            AbstractRequestUnit requestUnit = new RequestUnit<SGRestResponseBase>(request, null, this);
            requestUnit.HttpMethod          = request.HttpMethod;
            queueNetworkMessageUnit.Enqueue(requestUnit);
        }

        /// <summary>
        /// For Facebook when no Facebook name is known yet, the profile is fetched first. On
        /// success the request is queued with the Facebook user id in place of provider_id. On a
        /// fetch error the callback gets FAIL with "facebook_not_loggedin" and nothing is queued.
        /// If the provider object can't be obtained, control falls through to the direct path.
        /// </summary>
        public void Authorize(RequestAuthorize.Grant grant, RequestAuthorize.AuthorizeProvider provider, string provider_id, Action<ResponseGetToken> onResp = null)
        {
            if(provider == RequestAuthorize.AuthorizeProvider.FACEBOOK && string.IsNullOrEmpty(SNSController.FacebookFullName))
            {
                var fb  = Soomla.Profile.SoomlaProfile.GetSocialProvider(Soomla.Profile.Provider.FACEBOOK) as Soomla.Profile.FBSocialProvider;
                if(fb != null)
                {
                    fb.GetUserProfile((profile)=> 
                        {
                            AbstractRequestUnit requestUnit = new RequestUnit<ResponseGetToken>(new RequestAuthorize(grant, provider, FB.UserId), onResp, this);
                            requestUnit.HttpMethod          = SGRestRequestBase.RequestMethod.POST;
                            queueNetworkMessageUnit.Enqueue(requestUnit);
                        },
                        (error)=> 
                        {
                            if(onResp != null)
                            {
                                onResp(new ResponseGetToken(){code=ResponseStatus.FAIL.GetHashCode(), error="facebook_not_loggedin", error_description="Facebook not logged in"});
                            }
                        });
                    return;
                }
            }
            AbstractRequestUnit abstractRequestUnit = new RequestUnit<ResponseGetToken>(new RequestAuthorize(grant, provider, provider_id), onResp, this);
            abstractRequestUnit.HttpMethod          = SGRestRequestBase.RequestMethod.POST;
            queueNetworkMessageUnit.Enqueue(abstractRequestUnit);
        }

        /// <summary>
        /// Sent as GET, so the fields of RequestValidateToken go into the query string.
        /// </summary>
        public void ValidateToken(Action<SGRestResponseBase> onResp = null)
        {
            AbstractRequestUnit requestUnit = new RequestUnit<SGRestResponseBase>(new RequestValidateToken(), onResp, this);
            requestUnit.HttpMethod          = SGRestRequestBase.RequestMethod.GET;
            queueNetworkMessageUnit.Enqueue(requestUnit);
        }

        void Update()
        {
            if(queueNetworkMessageUnit.Count <= 0)
                return;

            time    -= Time.unscaledDeltaTime;
            if(waitToResponseUnit != null)
            {
                // With a 3-second limit, a unit is closed on the first frame after 3 seconds of
                // unscaled time, or as soon as its reply is flagged, whichever comes first.
                if(time < 0 || waitToResponseUnit.IsReceivedMessage)
                {
                    waitToResponseUnit.Response();
                    // Removes the unit that was peeked at send time; it stayed at the head while
                    // waiting.
                    if(queueNetworkMessageUnit.Count > 0)
                        queueNetworkMessageUnit.Dequeue();
                    waitToResponseUnit  = null;
                }
            }
            else
            {
                // Peek rather than Dequeue, so the waiting unit keeps the queue non-empty and
                // Update keeps counting down.
                var requestUnit     = queueNetworkMessageUnit.Peek();
                requestUnit.Send();
                waitToResponseUnit  = requestUnit;
                time                = REQUEST_TIME_OUT;
            }
        }

        /// <summary>
        /// Drops the waiting unit and every queued one without calling their callbacks. A worker
        /// still in flight writes into the dropped unit, which nothing reads.
        /// </summary>
        public void Clear()
        {
            waitToResponseUnit  = null;
            queueNetworkMessageUnit.Clear();
        }
    }
}
