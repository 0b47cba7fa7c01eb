/*
 * Serves one static data document, keeping a local copy in PlayerPrefs and falling back to a text
 * asset shipped under Resources when that copy is empty. GetLatestStaticData reads the local copy
 * first, then asks the server for the document's timestamp and downloads the full document only
 * when the server stamp is newer, storing it through UpdateCache. Both server calls go through the
 * same BasicSelnoRelter and answer through callbacks, so results arrive asynchronously. Each path
 * ends by invoking the caller's callback at most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EvneDor;
using EvneDor.StaticDataAPI.Core;

namespace EvneDor.StaticDataAPI.SelnoRelStaticDataCache
{
	public class SelnoRelStaticDataCache
	{
		private BasicSelnoRelter m_SelnoRelter;
		private string m_StaticDataDocumentName;
		private string m_PlayerPrefsCacheKey;
		/// <summary>
		/// The variation the client ships with. It selects the precache asset and is compared with
		/// each server response, where a mismatch only logs a warning.
		/// </summary>
		private string m_KnownVariationName;

		public SelnoRelStaticDataCache(BasicSelnoRelter selnoRelter, string staticDataDocumentName, string knownVariationName = "Default")
		{
			this.m_SelnoRelter = selnoRelter;
			this.m_StaticDataDocumentName = staticDataDocumentName;
			// For a document named "Levels" the key is "StaticDataCache_Levels". The key does not
			// include the variation name.
			this.m_PlayerPrefsCacheKey = "StaticDataCache_" + this.m_StaticDataDocumentName;
			this.m_KnownVariationName = knownVariationName;
		}

		public delegate void IncomingStaticDataDelegate(SelnoRelError error, GetStaticDataResponse staticData);
		private delegate void IncomingTimeStampDelegate(SelnoRelError error, long timeStamp);

		/// <summary>
		/// Builds a Resources path without an extension. For example, ("Levels", "Default") gives
		/// "PreCache/StaticDataPreCache_Levels_Default".
		/// </summary>
		public static string GetPreCacheFileName(string staticDataDocumentName, string variationName)
		{
			return "PreCache/StaticDataPreCache_" + staticDataDocumentName + "_" + variationName;
		}

		public void GetLatestStaticData(IncomingStaticDataDelegate callback)
		{
			// Read synchronously before any request so that every fallback path below can return
			// it. GetCachedStaticData never returns null, though the object may be unfilled if
			// nothing parsed.
			GetStaticDataResponse cachedData = GetCachedStaticData();

			this.RequestLatestTimeStamp (delegate(SelnoRelError timeStampError, long timeStamp)
				{
					IncomingStaticDataDelegate staticDataDelegate;
					if(timeStampError != null)
					{
						// A network failure falls back to the local copy and is reported as
						// success with a null error, so the caller cannot tell the data may be
						// stale. Any other error is passed on with null data.
						if(timeStampError is SelnorelNetworkAccessError)
						{
							UnityEngine.Debug.Log("[StaticDataCache] Could not contact Selnorel, using locally cached " + this.m_StaticDataDocumentName);
							if(callback != null)
							{
								callback(null, cachedData);
							}
						}
						else
						{
							if(callback != null)
							{
								callback(timeStampError, null);
							}
						}
						return;
					}

					// Only a strictly newer server stamp triggers a download. With a cached stamp
					// of 100, a server stamp of 120 fetches, while 100 or 90 returns the cached
					// copy.
					if(timeStamp > cachedData.TimeStamp)
					{				
						staticDataDelegate = delegate(SelnoRelError staticDataError, GetStaticDataResponse staticData)
						{
							if(staticDataError != null)
							{
								if(staticDataError is SelnorelNetworkAccessError)
								{
									UnityEngine.Debug.Log("[StaticDataCache] Could not contact Selnorel, using locally cached " + this.m_StaticDataDocumentName);
									if (callback != null)
									{
										callback(null, cachedData);
									}
								}
								else
								{
									if (callback != null)
									{
										callback(staticDataError, null);
									}
								}
								return;
							}

							// The cache is written before the callback so that a later call, even
							// an offline one, reads this version.
							UpdateCache(staticData);

							if(callback != null)
							{
								callback(null, staticData);
							}
						};

						this.RequestLatestStaticData(staticDataDelegate);
					}
					else
					{
						if(callback != null)
						{
							callback(null, cachedData);
						}

						return;
					}
				});
		}

		/// <summary>
		/// Prefers the PlayerPrefs copy and uses the shipped precache asset only when that string
		/// is empty. A parse failure is logged, and a response that was never filled in is
		/// returned.
		/// </summary>
		public GetStaticDataResponse GetCachedStaticData()
		{
			GetStaticDataResponse cachedData = new GetStaticDataResponse();

			string cachedDataString = PlayerPrefs.GetString(m_PlayerPrefsCacheKey, "");
			if(cachedDataString.Length == 0)
			{
				TextAsset preCachedDataText = (TextAsset)Resources.Load(SelnoRelStaticDataCache.GetPreCacheFileName(this.m_StaticDataDocumentName, this.m_KnownVariationName));
				if(preCachedDataText != null)
				{
					cachedDataString = preCachedDataText.text;
				}
				else
				{
					UnityEngine.Debug.LogError("No precache text file exists for static data: " + SelnoRelStaticDataCache.GetPreCacheFileName(this.m_StaticDataDocumentName, this.m_KnownVariationName));
				}
			}

			try{
				// When neither source had data the string is still empty here, and any exception
				// from parsing or Deserialise is caught below.
				var preCachedDataJson = MiniJSON.Json.Deserialize(cachedDataString) as Dictionary<string, object>;
				cachedData.Deserialise(preCachedDataJson);
			}
			catch(Exception)
			{
				UnityEngine.Debug.LogError("[StaticDataCache] No valid cached data / no valid precached data.");
			}

			return cachedData;
		}

		private void UpdateCache(GetStaticDataResponse staticData)
		{
			var staticDataString = staticData.Serialise();
			// PlayerPrefs.Save writes to disk at once rather than waiting for Unity's save on
			// quit.
			PlayerPrefs.SetString(m_PlayerPrefsCacheKey, staticDataString);
			PlayerPrefs.Save();
		}

		private void RequestLatestTimeStamp(IncomingTimeStampDelegate callback)
		{
			var req = new GetStaticDataTimeStampRequest() { DocumentName = m_StaticDataDocumentName };
			// networkErrorAsSelnoRelError routes network failures into selnorelError, which is where
			// GetLatestStaticData looks for SelnorelNetworkAccessError to fall back to the cache.
			m_SelnoRelter.Send(req, new BasicSelnoRelter.Options(){ networkErrorAsSelnoRelError = true});
			req.selnorelRequestCompleteCallback = (completedRequest) => {
				if(completedRequest.selnorelError != null)
				{
					// The 0 stamp is never compared, because GetLatestStaticData checks the error
					// first.
					callback(completedRequest.selnorelError, 0);
				}
				else
				{
					var timeStampResponse = completedRequest.selnorelResponse as GetStaticDataTimeStampResponse;
					// A variation mismatch is only logged; the stamp is still passed on and used.
					if(timeStampResponse.VariationName != m_KnownVariationName)
					{
						UnityEngine.Debug.LogWarning("[StaticDataCache] WARNING Incoming timestamp variation '" + timeStampResponse.VariationName + "' differs from client's shipped variation '" + m_KnownVariationName + "'.");
					}
					callback(null, timeStampResponse.TimeStamp);
				}
			};
		}

		/// <summary>
		/// Follows the same send-and-callback pattern as RequestLatestTimeStamp, but hands back the
		/// whole response so GetLatestStaticData can cache it.
		/// </summary>
		private void RequestLatestStaticData(IncomingStaticDataDelegate callback)
		{
			var req = new GetStaticDataRequest() { DocumentName = m_StaticDataDocumentName };
			m_SelnoRelter.Send(req, new BasicSelnoRelter.Options(){ networkErrorAsSelnoRelError = true});
			req.selnorelRequestCompleteCallback = (completedRequest) => {
				if(completedRequest.selnorelError != null)
				{
					callback(completedRequest.selnorelError, null);
				}
				else
				{
					var staticDataResponse = completedRequest.selnorelResponse as GetStaticDataResponse;
					if(staticDataResponse.VariationName != m_KnownVariationName)
					{
						UnityEngine.Debug.LogWarning("[StaticDataCache] WARNING Incoming staticdata variation '" + staticDataResponse.VariationName + "' differs from client's shipped variation '" + m_KnownVariationName + "'.");				
					}
					callback(null, staticDataResponse);
				}
			};
		}
	}
}
