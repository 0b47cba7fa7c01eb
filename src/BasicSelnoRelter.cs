using UnityEngine;
using System;
using System.Text;

using System.Collections.Generic;
using EvneDor.MiniJSON;

namespace EvneDor
{
    /// <summary>
    /// Client that sends requests to the SelnoRel endpoints and dispatches their responses.
    /// </summary>
    public class BasicSelnoRelter
    {
        /// <summary>
        /// Runs the required-client-version fetch and creates the connectivity monitor, so every
        /// instance fires one network request on construction.
        /// </summary>
        public BasicSelnoRelter(List<string> endPointUrls, int lPollingIntervalInSeconds = 30)
        {
            this.endPointUrls = endPointUrls;

            defaultOptions = new Options();
            defaultOptions.errorMode = ErrorMode.THROW_ERROR;

            // Unlisted platforms, editors and desktop included, report themselves as "ios", which
            // is also the platform named in the version lookup path.
            switch (UnityEngine.Application.platform)
            {
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                    ClientPlatform = "webplayer";
                    break;
                case RuntimePlatform.IPhonePlayer:
                    ClientPlatform = "ios";
                    break;
                case RuntimePlatform.Android:
                    ClientPlatform = "android";
                    break;
                case RuntimePlatform.WebGLPlayer:
                    ClientPlatform = "webgl";
                    break;
                default:
                    ClientPlatform = "ios";
                    break;
            }

            // Attempt to get the minimum client version.
            string[] endpoints = endPointUrls.ToArray();
            // A forced end point replaces the whole list, for this lookup and for every Send.
            if (!string.IsNullOrEmpty(m_ForcedEndPoint))
            {
                endpoints = new[] { m_ForcedEndPoint };
            }

            // The path carries the platform string chosen above, so the platform switch has to run
            // before this line.
            string minimumVersionPath = "/required-client-version/" + ClientPlatform;
            // Passed -1 as the timeout, so this lookup never uses RequestTimeout.
            SelnoRelWWWSpool.SendRequest(endpoints, minimumVersionPath, (UnityEngine.WWW www, bool timedOut) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    // Until this callback runs, RequiredClientVersion stays null; callers cannot
                    // tell "not fetched yet" from a missing value.
                    requiredClientVersion = www.text;
                    UnityEngine.Debug.Log("[SelnoRel] Minimum Client Version for platform '" + ClientPlatform + "' is " + requiredClientVersion);    
                }
                else
                {
                    // On failure the requirement drops to "0", so a failed lookup never blocks any
                    // client version.
                    requiredClientVersion = "0";
                    UnityEngine.Debug.LogError("[SelnoRel] Could not get required client version from selnorel!");
                }
            }, -1);
            connectivityMonitor = new ConnectivityMonitor(this, lPollingIntervalInSeconds);
        }

        /// <summary>
        /// Runs the full constructor first, so the version request goes out before the custom
        /// options replace the default ones.
        /// </summary>
        public BasicSelnoRelter(List<string> endPointUrls, Options defaultOptions, int lPollingIntervalInSeconds = 30) 
            : this(endPointUrls, lPollingIntervalInSeconds)
        {
            this.defaultOptions = defaultOptions;
        }

        #region "Public Members"
        public List<string> endPointUrls{get;set;}

        public string ClientVersion;
        public string ClientPlatform;
        public string ClientBuildType;
        private string requiredClientVersion;

		/// <summary>
		/// Timeout in seconds for requests made with this client. -1 for system timeout (not guaranteed to be enabled)
		/// </summary>
		public float RequestTimeout = -1;

        protected ConnectivityMonitor connectivityMonitor;
        public ConnectivityMonitor Monitor { get { return connectivityMonitor; } }
        
        /// <summary>
        /// Required format for a callback fired before requests are sent.
        /// </summary>
		public delegate void AllRequestsPreSendDelegate(SelnoRelRequest[] request, HandleCallbacksDelegate continueProcessingCallback);
        
        protected string m_ForcedEndPoint;
        
		/// <summary>
		/// If you need to intercept request and  alter them before send, use OnRequestsPreSend to set the callback.
		/// This will fire during SelnoRelter.Send() and presents the request[] array and a target method to call when you have finished processing.
        /// Callback parameters: request[] array and a target callback to continue processing.
		/// </summary>
		public event AllRequestsPreSendDelegate OnRequestsPreSend {
			// Holds only one handler: adding a second replaces the first after logging an error,
			// and removing any handler clears it.
			add {
				if(_OnRequestsPreSend!=null)
				{
					UnityEngine.Debug.LogError("[SelnoRel] OnRequestsPreSend is being set, but it is not null! Replacing existing callback...");
				}
				_OnRequestsPreSend = value;
			}
			// Clears the callback whichever handler is passed in.
			remove{_OnRequestsPreSend = null;}
		}
		protected AllRequestsPreSendDelegate _OnRequestsPreSend;

        /// <summary>
        /// Required format for every callback accepted for handling http errors.
        /// </summary>
        public delegate void HttpErrorCallbackDelegate(UnityEngine.WWW www);
        public HttpErrorCallbackDelegate httpErrorCallback;

        /// <summary>
        /// Required format for a callback that gets a request as its only parameter.
        /// </summary>
		public Action<SelnoRelRequest> defaultSelnoRelErrorCallback {get{return _defaultSelnoRelErrorCallback;}set{_defaultSelnoRelErrorCallback = value;}}
		private Action<SelnoRelRequest> _defaultSelnoRelErrorCallback;

        /// <summary>
        /// Description of an optional error handling mode.
        /// </summary>
        public enum ErrorMode
        {
            THROW_ERROR,
            REPORT_ERROR,
        }
        
        /// <summary>
        /// Options when sending a request
        /// </summary>
        [System.Serializable]
        public class Options
        {
            public ErrorMode errorMode;
            public bool networkErrorAsSelnoRelError; 
        }
        /// <summary>
        /// The default options, can be changed at any time.
        /// </summary>
        public Options defaultOptions{get;set;}

		/// <summary>
		/// Required format for a callback fired when all request have returned. 
		/// Callback arguments: the requests[] array and a callback to continue processing.
		/// </summary>
		public delegate void AllRequestResponsesDelegate(SelnoRelRequest[] request, HandleCallbacksDelegate continueProcessingCallback);

		/// <summary>
		/// Single-handler event, like OnRequestsPreSend: add replaces the current handler, and
		/// remove clears it no matter what is passed in.
		/// </summary>
		public event AllRequestResponsesDelegate OnResponseReceivedForRequests
		{
			add{
				if(_OnResponseReceivedForRequests!=null)
				{
					UnityEngine.Debug.LogError("[SelnoRel] OnResponseReceivedForRequests is being set, but it is not null! Replacing existing callback...");
				}
				_OnResponseReceivedForRequests = value;
				
			}
			remove{
				_OnResponseReceivedForRequests = null;
			}
		}
		protected AllRequestResponsesDelegate _OnResponseReceivedForRequests;

        #endregion
		
        #region "Internal"
        internal virtual void Update()
        {
            if(connectivityMonitor != null){
                connectivityMonitor.Update();
            }
        }

        internal virtual void Destroy()
        {
            if(connectivityMonitor != null){
                connectivityMonitor.Destroy();
            }
        }
        #endregion
      
        #region "Public Methods"

        /// <summary>
        /// Gets the required client version from the server.
        /// </summary>
        /// <value>The required client version.</value>
        public string RequiredClientVersion
        {
            get
            {
                return requiredClientVersion;
            }
        }

        /// <summary>
        /// Safely add an end point url to the end of the list
        /// </summary>
        /// <param name="endpointkey">Endpointkey.</param>
        public void SafelyAddEndpoint(string endpointkey)
        {
            foreach(var key in endPointUrls)
            {
                if(key.ToLowerInvariant() == endpointkey.ToLowerInvariant())
                {
                    return;
                }
            }
            endPointUrls.Add(endpointkey);
        }

		/// <summary>
		/// Send the specified request with options.
		/// </summary>
		/// <param name="request">Request.</param>
		/// <param name="options">Options.</param>
		public void Send(SelnoRelRequest request, Options options)
		{
			Send(new SelnoRelRequest[]{ request }, options);
		}

		/// <summary>
		/// Send the specified request with the default options
		/// </summary>
		/// <param name="request">Request.</param>
		public void Send(SelnoRelRequest request)
		{
			Send(new SelnoRelRequest[]{ request }, null);
		}

        /// <summary>
        /// Send the specified incomingRequests with options.
        /// </summary>
        /// <param name="incomingRequests">Incoming requests.</param>
        /// <param name="options">Options.</param>
		public virtual void Send(SelnoRelRequest[] incomingRequests, Options options)
        {
            // Options are resolved once, before the pre-send hook, so the closure keeps this
            // choice even if defaultOptions changes before the hook continues.
            if (options == null)
            {
                options = defaultOptions;
            }

            // Builds and sends the batch. It runs either now or when the pre-send hook calls it,
            // and may get a different array from the hook than the one passed in.
            HandleCallbacksDelegate SendCallback =
                (SelnoRelRequest[] requests) =>
                {
                    // Create some headers for this request
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    // Header values are read when the request is built, not when Send is called,
                    // so changes made during the pre-send hook are included.
                    PopulateRequestHeaders(headers, options);

                    // Format our array
                    StringBuilder requestStringBuilder = new StringBuilder();
                    // Body has the form {"r": [req1,req2,...]}; responses are matched back to
                    // requests by their position in "r".
                    requestStringBuilder.Append("{\"r\": [");
                    for (int i = 0; i < requests.Length; i++)
                    {
                        SelnoRelRequest request = requests[i];
                        // Separated by position, so the same request object may appear twice.
                        if (i > 0)
                        {
                            requestStringBuilder.Append(",");
                        }
                        requestStringBuilder.Append(request.Serialise());

                        // Results from any earlier send are cleared here, so HandleCallbacks
                        // cannot see stale values when a request is resent.
                        request.selnorelError = null;
                        request.selnorelResponse = null;
                    }
                    requestStringBuilder.Append("]}");

                    // Build end points
                    string[] endpoints = endPointUrls.ToArray();
                    if (!string.IsNullOrEmpty(m_ForcedEndPoint))
                    {
                        endpoints = new[] { m_ForcedEndPoint };
                    }

                    // Process
                    SelnoRelWWWSpool.SendRequest(endpoints, "/api", GenerateRequestBytes(requestStringBuilder.ToString()), headers, (UnityEngine.WWW www, bool timedOut) =>
                    {
                        // A timeout goes on to the response hook and HandleCallbacks, as an HTTP
                        // error does.
                        if(timedOut)
                        {
                            HandleTimeout(www, requests, options);
                        }
                        else if (string.IsNullOrEmpty(www.error))
                        {
                            HandleResponses(www, requests, options);
                        }
                        else
                        {
                            HandleHTTPError(www, requests, options);
                        }

                        // An installed hook has to call HandleCallbacks itself, or no per-request
                        // callback will fire.
                        if (_OnResponseReceivedForRequests != null)
                        {
                            _OnResponseReceivedForRequests(requests, HandleCallbacks);
                        }
                        else
                        {
                            HandleCallbacks(requests);
                        }
                    }, RequestTimeout);
                }
            ;

            if (_OnRequestsPreSend != null)
            {
                _OnRequestsPreSend(incomingRequests, SendCallback);
            }
            else
            {
                SendCallback(incomingRequests);
            }
        }
        #endregion

		protected virtual byte[] GenerateRequestBytes(string requestString)
		{
			var encoder = new UTF8Encoding();
			return encoder.GetBytes(requestString);
		}

		#region "Response Handling"
		public delegate void HandleCallbacksDelegate(SelnoRelRequest[] requests);
		/// <summary>
		/// Skips cancelled requests and any request with neither a response nor an error set. Each
		/// remaining request gets its own callback, and failed ones also get the default error
		/// callback.
		/// </summary>
		protected void HandleCallbacks(SelnoRelRequest[] requests)
		{
			for(int i=0; i<requests.Length; i++)
			{
				if(requests[i].Cancelled)
				{
					continue;
				}
				// Both fields are null here when an HTTP error or a timeout occurs without
				// networkErrorAsSelnoRelError, when the server returns fewer entries than were
				// sent, or when an entry names an unknown class.
				if(requests[i].selnorelError == null && requests[i].selnorelResponse == null)
				{
					UnityEngine.Debug.LogWarning("[SelnoRel] SelnoRelResponse is empty and no SelnoRelError generated. Skipping callback.");
					continue;
				}
				
				if(requests[i].selnorelRequestCompleteCallback != null)
				{
					requests[i].selnorelRequestCompleteCallback(requests[i]);
				}
				
				if(requests[i].selnorelError != null && defaultSelnoRelErrorCallback != null)
				{
					defaultSelnoRelErrorCallback(requests[i]);
				}
			}
		}
        public virtual void HandleResponses(UnityEngine.WWW www, SelnoRelRequest[] requests, Options options)
        {
            HandleResponses(www.text, requests, options);
        }

        /// <summary>
        /// Pairs each entry of "r" with the request at the same index. More entries than requests
        /// throws IndexOutOfRange, and fewer leave the trailing requests unset.
        /// </summary>
        public virtual void HandleResponses(string responseString, SelnoRelRequest[] requests, Options options)
        {
            // First, attempt to parse the JSON
            Dictionary<string, object> responseJSONDictionary = EvneDor.MiniJSON.Json.Deserialize(responseString) as Dictionary<string, object>;
            if (responseJSONDictionary == null)
            {
                // Not JSON
                UnityEngine.Debug.LogError("[SelnoRel] Fatal Error: Returned data is not JSON parsable. " + responseString);
                FillRequestsWithErrors("Fatal Error: Returned data is not JSON parsable.", requests);
                return;
            }

            // Then look for "r"
            object rootArray;
            responseJSONDictionary.TryGetValue("r", out rootArray);
            List<object> responses = rootArray as List<object>;
            if (responses == null)
            {
                // No R field
                UnityEngine.Debug.LogError("[SelnoRel] Fatal Error: Returned JSON is not in correct format, must have a root array called r. " + responseString);
                FillRequestsWithErrors("Fatal Error: Returned JSON is not in correct format.", requests);
                return;
            }

            // Match up our incoming objects with our outgoing objects
            int i = 0;
            // An entry that is not a JSON object throws an InvalidCast here, and one without
            // "$classname" throws KeyNotFound.
            foreach (Dictionary<string, object> response in responses)
            {

                SelnoRelResponse responseObject = (SelnoRelResponse)SelnoRelObjectCreator.CreateObject((string)response["$classname"]);
                if (responseObject == null)
                {
                    // The request is left without a response, and the rest still match by position.
                    UnityEngine.Debug.LogError("[SelnoRel] Server Error: " + (string)response["$classname"] + " is not a valid return type.");
                    i++;
                    continue;
                }
                responseObject.Deserialise(response);

                if (responseObject is SelnoRelError)
                {
                    requests[i].selnorelError = (SelnoRelError)responseObject;
                    requests[i].selnorelResponse = null;

                    // Exception to the rule: SessionAuthenticationErrors are expected and need not be handled.
                    if(responseObject is SessionAuthenticationError)
                    {
                        // Only report it if we are running in the editor, because this means we forgot to do it in the client.
                        if(UnityEngine.Application.platform == RuntimePlatform.OSXEditor ||
                           UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)
                        {
                            UnityEngine.Debug.LogWarning("[SelnoRel] SessionAuthenticationError message: " + requests[i].selnorelError.message);
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("[SelnoRel] Server SelnoRelError message: " + requests[i].selnorelError.message);
                    }
                }
                else
                {
                    requests[i].selnorelError = null;
                    requests[i].selnorelResponse = responseObject;
                }

                i++;
            }

        }

        #region "Response Error Methods"
        /// <summary>
        /// All requests share one error instance, so changing it on one request changes it for all
        /// of them.
        /// </summary>
        private void FillRequestsWithErrors(string errorString, SelnoRelRequest[] requests)
        {
            SelnoRelError error = new SelnoRelError();
            error.message = errorString;
            for (int i = 0; i < requests.Length; i++)
            {
                requests[i].selnorelError = error;
            }
        }


        /// <summary>
        /// Without networkErrorAsSelnoRelError, requests keep the nulls set before sending, so
        /// HandleCallbacks skips them with a warning.
        /// </summary>
        public virtual void HandleHTTPError(UnityEngine.WWW www, SelnoRelRequest[] requests, Options options)
        {
            // Should we put a fake error message on the request?
            if (options.networkErrorAsSelnoRelError)
            {
                SelnorelNetworkAccessError error = new SelnorelNetworkAccessError();
                error.message = www.error;
                foreach (SelnoRelRequest request in requests)
                {
                    request.selnorelError = error;
                }

            }

            // Do we have a custom HTTP handler method? If not, we log errors here.
            if (httpErrorCallback != null)
            {
                httpErrorCallback(www);
            }
            else
            {
                UnityEngine.Debug.LogError("[SelnoRel] Uncaught WWW Error: " + www.error);
            }
        }

        public virtual void HandleTimeout(UnityEngine.WWW www, SelnoRelRequest[] requests, Options options)
        {
            // Should we put a fake error message on the request?
            if (options.networkErrorAsSelnoRelError)
            {
                SelnorelNetworkAccessError error = new SelnorelNetworkAccessError();
                error.message = "Timed Out";
                foreach (SelnoRelRequest request in requests)
                {
                    request.selnorelError = error;
                }

            }
        }
        #endregion
        #endregion

        #region "Header Generation for Requests"
        /// <summary>
        /// Populates the request headers.
        /// </summary>
        /// <param name="headers">Headers.</param>
        /// <param name="options">Options.</param>
        public virtual void PopulateRequestHeaders(Dictionary<string, string> headers, Options options)
        {
            // Error
			headers["errormode"] = ((int)options.errorMode).ToString();
            
            // Client Version
            if (ClientVersion != null)
            {
                headers["clientversion"] = ClientVersion;
            }
                        
            // Client Platform
            if (ClientPlatform != null)
            {
                headers["clientplatform"] = ClientPlatform;
            }
            
            // Client Build Type
            if (ClientBuildType != null)
            {
                headers["clientbuildtype"] = ClientBuildType;
            }
        }
        #endregion
    }
}
