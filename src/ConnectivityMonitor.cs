using System;
using UnityEngine;

namespace EvneDor
{
	/// <summary>
	/// Keeps an AuthenticatedSelnoRelter in a session: while it has none and the network is
	/// reachable, it asks the server for one every polling interval.
	/// </summary>
	public class ConnectivityMonitor
	{
		/// <summary>
		/// The first AuthenticatedSelnoRelter made; null again once its monitor is destroyed.
		/// </summary>
		public static AuthenticatedSelnoRelter Primary { get; private set; }

		private BasicSelnoRelter m_SelnoRelter;
		private TimeSpan m_PollingInterval;
		private DateTime m_NextPoll = DateTime.MinValue;
		private bool m_Destroyed;

		public ConnectivityMonitor(BasicSelnoRelter selnorelter, int pollingIntervalInSeconds)
		{
			m_SelnoRelter = selnorelter;
			m_PollingInterval = TimeSpan.FromSeconds(pollingIntervalInSeconds);
			if (Primary == null && selnorelter is AuthenticatedSelnoRelter)
			{
				Primary = (AuthenticatedSelnoRelter)selnorelter;
			}
		}

		/// <summary>
		/// Asks the server for a session for the current anonymous identifier. On success the
		/// session is set and the identifier is confirmed, or replaced by the one the server names.
		/// The callback runs after an error too.
		/// </summary>
		public void RefreshSession(Action<SelnoRelRequest> callback)
		{
			GetSession request = new GetSession();
			request.AnonymousIdentifier = AnonymousIdentifierManager.AnonymousIdentifier;
			m_SelnoRelter.Send(request, new BasicSelnoRelter.Options(){ networkErrorAsSelnoRelError = true});
			request.selnorelRequestCompleteCallback = delegate(SelnoRelRequest lRequest) {
				SelnoRelSession session = lRequest.selnorelResponse as SelnoRelSession;
				AuthenticatedSelnoRelter authenticatedSelnoRelter = m_SelnoRelter as AuthenticatedSelnoRelter;
				if (session != null && authenticatedSelnoRelter != null)
				{
					authenticatedSelnoRelter.Session = session;
					if (!string.IsNullOrEmpty(session.AnonymousIdentifier) && session.AnonymousIdentifier != AnonymousIdentifierManager.AnonymousIdentifier)
					{
						AnonymousIdentifierManager.OnNewIdentifierProvidedByServer(session.AnonymousIdentifier);
					}
					else
					{
						AnonymousIdentifierManager.ConfirmProvisionalIdentifier();
					}
				}
				if (callback != null)
				{
					callback(lRequest);
				}
			};
		}

		internal void Update()
		{
			AuthenticatedSelnoRelter authenticatedSelnoRelter = m_SelnoRelter as AuthenticatedSelnoRelter;
			if (m_Destroyed || authenticatedSelnoRelter == null || authenticatedSelnoRelter.Session != null
				|| Application.internetReachability == NetworkReachability.NotReachable || DateTime.UtcNow < m_NextPoll)
			{
				return;
			}
			m_NextPoll = DateTime.UtcNow + m_PollingInterval;
			RefreshSession(null);
		}

		internal void Destroy()
		{
			m_Destroyed = true;
			if (Primary == m_SelnoRelter)
			{
				Primary = null;
			}
		}
	}
}
