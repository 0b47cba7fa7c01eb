using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using EvneDor.Analytics.Events;
using System.IO;

namespace EvneDor.Analytics.Manager
{
	/// <summary>
	/// A singleton that queues analytics events. It sends them once online with a real session, and
	/// appends them to a local file while there is no network.
	/// </summary>
	public class AnalyticsManager : MonoBehaviour
	{
		/// <summary>
		/// The placeholder session id. Events are held back while this is the current id.
		/// </summary>
		const string NULL_SESSION_ID = "FAS_NULL";

		private static AnalyticsManager m_Instance;

		private static string m_Version;
		private static string m_SessionId = NULL_SESSION_ID;
		private static string m_UserId;
		private static string m_Platform;

		private static bool m_VerboseLogging = false;

		private static List<EventLog> m_Pending;

		/// <summary>
		/// Milliseconds. A resume within this window after a pause keeps the same session.
		/// </summary>
		private static long m_SessionReuseWindow;

		private static bool m_CachingAllowed = true;

		/// <summary>
		/// Determines whether this instance can use file cache. 
		/// Pass false in nested SelnoRelSession scenarios i.e. FAS inside of Arnold.
		/// </summary>
		/// <value><c>true</c> if this instance can use file cache; otherwise, <c>false</c>.</value>
		public static bool AllowFileCache {
			get {
				return m_CachingAllowed;
			}
			set {
				m_CachingAllowed = value;
			}
		}

		private static DateTime m_Epoch;

		/// <summary>
		/// The epoch is built lazily, and default(DateTime) marks it as unset.
		/// </summary>
		private static DateTime Epoch {
			get {
				if (m_Epoch == default(DateTime))
					m_Epoch = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Local);
				return m_Epoch;
			}
		}

		/// <summary>
		/// Initialise the FuzzyAnalytics system, this must be called before any log events are made.
		/// </summary>
		/// <param name="lVersion">Client Version.</param>
		/// <param name="lUserID">User Id Identification.</param>
		/// <param name="lSelnoRelEndpoints">Selnorel endpoints.</param>
		public static void Initialise(string lVersion, string lUserID, string[] lSelnoRelEndpoints, int lSessionReuseMinutes, bool lVerboseLogging = false) {

			// Create the singleton instance
			if (m_Instance == null) {
				// An existing component in the scene is reused before a new one is created, so the
				// game never runs two managers.
				m_Instance = FindObjectOfType<AnalyticsManager> ();
				if (m_Instance == null) {
					GameObject fuzzyAnalyticsGameObject = new GameObject ("FuzzAnalytics");
					// The object survives scene loads, so queued events and the session are kept.
					DontDestroyOnLoad(fuzzyAnalyticsGameObject);
					m_Instance = fuzzyAnalyticsGameObject.AddComponent<AnalyticsManager> ();
				}
			}

			m_Version = lVersion;
			m_Platform = Application.platform.ToString ();
			m_VerboseLogging = lVerboseLogging;
			SetUserID (lUserID);

			// Minutes to milliseconds. For example, 30 minutes gives 1,800,000 ms. The product is
			// a long, so long windows do not overflow.
			m_SessionReuseWindow = (long)lSessionReuseMinutes * 60 * 1000;

			// Pass this back to the instance
			m_Instance._Init (lSelnoRelEndpoints);
		}

		/// <summary>
		/// Private initialisation.
		/// </summary>
		private void _Init( string[] lSelnoRelEndpoints ){
			// A second Initialise replaces the queue and drops any events not yet sent.
			m_Pending = new List<EventLog> ();
			// The app's own folder is read-only on devices, so the cache goes in the writable one.
			m_OfflineCacheFile = Path.Combine (Application.persistentDataPath, "FuzzyAnalytics.log");
			// Starting as offline makes the first Update that sees a network run _OnConnectionUp
			// and reload the file cache.
			m_PrevConnectionState = false;

			// Setup the basic selnorel credentials
			m_SelnoRelOptions = new BasicSelnoRelter.Options();
			m_SelnoRelOptions.networkErrorAsSelnoRelError = false;
			m_SelnoRelOptions.errorMode = BasicSelnoRelter.ErrorMode.REPORT_ERROR;

			// Create the basic selnorelter
			m_SelnoRel = new BasicSelnoRelter (
				new List<string>(lSelnoRelEndpoints),	// end points
				m_SelnoRelOptions,						// credentials
				30);									// global timeout is 30s
			m_SelnoRel.ClientVersion = m_Version;

			// Start a new session!
			_StartNewSession ();
		}

		private static void _StartNewSession() {

			// Null out the session, pools of doom
			m_SessionId = NULL_SESSION_ID;

			// Start its a new session!
			SessionStartRequest request = new SessionStartRequest();
			request.ClientVersion = m_Version;
			request.ClientPlatform = m_Platform;
			request.UserId = m_UserId;
			request.StartTime = _GetNowTimestamp();
			request.selnorelRequestCompleteCallback = delegate(SelnoRelRequest lRequest) {
				if (lRequest.selnorelError != null)
				{
					_LogError("SelnoRelError: "+lRequest.selnorelError.message);
				} else
				{
					if (lRequest.selnorelResponse != null)
					{
						// Success! :D
						SessionIdResponse idResponse = lRequest.selnorelResponse as SessionIdResponse;
						m_SessionId = idResponse.SessionId;
						if (m_SessionId.Equals(NULL_SESSION_ID))
						{
							_LogError("Error: Server responded with null session ID, unable to start analytics session.");
						}
					} else
					{
						// DOH!
						_LogError("Error: We didnt get a response back...we were expecting a response back.");
					}
				}
			};
			// The request is async. m_SessionId only changes when the callback runs.
			m_SelnoRel.Send(request, m_SelnoRelOptions);
		}

		private static void _EndSession() {
			_Log ("Ending session: " + m_SessionId);
			// The pause time is kept so the resume can measure how long the app was away.
			m_SessionEndTimestamp = _GetNowTimestamp ();
			SessionEndRequest request = new SessionEndRequest ();
			request.SessionId = m_SessionId;
			request.Timestamp = m_SessionEndTimestamp;
			m_SelnoRel.Send (request, m_SelnoRelOptions);
		}

		public static void SetUserID(string lUserId) {
			m_UserId = lUserId;
		}

		/// <summary>
		/// Events get the session id current at the time they are logged. Events logged while the
		/// id is "FAS_NULL" get the real id when they are sent.
		/// </summary>
		public static void LogEvent(string lEventKey, Dictionary<string,object> lParameters = null) {

			EventLog eventLog = new EventLog (	m_SessionId,
												_GetNowTimestamp(),
												lEventKey,
												lParameters);
			// This throws if Initialise has not run, because m_Pending is null until then.
			m_Pending.Add (eventLog);
		}

		private static long _GetNowTimestamp() {
			// The local time is converted to UTC and measured from a midnight epoch. The result is
			// milliseconds since the Unix epoch.
			return (long)DateTime.Now.ToUniversalTime().Subtract(Epoch).TotalMilliseconds;
		}

		private void Update(){
			bool lCurrentConnectionState = Application.internetReachability != NetworkReachability.NotReachable;

			// Handle connection state, there should be a better place to do this;
			if (lCurrentConnectionState && !m_PrevConnectionState) {
				_OnConnectionUp();
			} else if (!lCurrentConnectionState && m_PrevConnectionState) {
				_OnConnectionDown();
			}
			m_PrevConnectionState = lCurrentConnectionState;


			if (m_Pending != null && m_Pending.Count > 0) {
				// Sending waits both for reachability and for the server's session id.
				if (lCurrentConnectionState && !m_SessionId.Equals(NULL_SESSION_ID)) {
					for (int k = 0; k < m_Pending.Count;k++) {
						if (m_Pending[k].SessionId == NULL_SESSION_ID)
							m_Pending[k].SessionId = m_SessionId;
					}
					// Can send it!
					m_SelnoRel.Send(m_Pending.ToArray(), m_SelnoRelOptions);
					m_Pending.Clear();
				} else if(m_CachingAllowed && !lCurrentConnectionState) {
					// With no network, cache it; online, events wait in the queue for the session id
					using (StreamWriter file = File.AppendText(m_OfflineCacheFile)) {
						for (int k = 0; k < m_Pending.Count;k++) {
							file.WriteLine(m_Pending[k].Serialise());
						}
						m_Pending.Clear();
					}
				}
			}
		}

		void OnApplicationPause(bool lPaused){
			_Log ("OnApplicationPause Called with state: " + lPaused);
			if (lPaused) {
				// Okay the editor has truely paused play mode...wtf...editor doesnt recieve this initially
				_EndSession ();
			} else {
				// Okay the editor is over, do we need to open a new session?
				long lNow = _GetNowTimestamp ();
				// For example, with a 30 minute window a resume 10 minutes after the pause keeps
				// the session, and a resume after 31 minutes starts a new one. The engine's call at
				// start, before any pause, keeps the session that Initialise started.
				if (m_SessionEndTimestamp == 0 || (lNow - m_SessionEndTimestamp) < m_SessionReuseWindow) {
					_Log ("Session has not expired, we can re-use this session.");
				} else {
					// Need to create a new session!
					_Log ("Session has expired, we must start a new session.");
					_StartNewSession ();
				}
			}
		}
				
		// ===================================================================================
		// WEB CONNECTION HANDLER
		// ===================================================================================

		private static bool m_PrevConnectionState;
		private static string m_OfflineCacheFile;

		private static long m_SessionEndTimestamp;

		private static void _OnConnectionUp() {
			// Load cache from files
			if (File.Exists (m_OfflineCacheFile)) {
				// Every line must parse as an EventLog. The file is deleted only after all lines
				// have been queued.
				string[] lLogLines = File.ReadAllLines (m_OfflineCacheFile);
				for (int lLogItr = 0; lLogItr < lLogLines.Length;lLogItr++){
					m_Pending.Add (EventLog.FromJson (lLogLines [lLogItr]));
				}
				File.Delete (m_OfflineCacheFile);
			}
		}

		private static void _OnConnectionDown() {
		}

		// ===================================================================================
		// BASIC SELNOREL SUPPORT
		// ===================================================================================

		private static BasicSelnoRelter m_SelnoRel;
		private static BasicSelnoRelter.Options m_SelnoRelOptions;

		// ===================================================================================
		// LOGGER
		// ===================================================================================

		private static void _Log(string lMessage) {
			if (m_VerboseLogging) {
				Debug.Log(string.Format("[FuzzyAnalytics]{0}", lMessage));
			}
		}

		private static void _LogError(string lMessage) {
			Debug.LogError(string.Format("[FuzzyAnalytics]{0}", lMessage));
		}
	}
}
