using UnityEngine;
using System.Collections.Generic;


using EvneDor;
using EvneDor.StaticDataAPI.Core;
using EvneDor.StaticDataAPI.SelnoRelStaticDataCache;

namespace EvneDor.StaticDataAPI.StaticDataManager
{
	/// <summary>
	/// A scene component that builds a SelnoRelStaticDataCache from inspector settings and registers
	/// itself in a static collection by m_ManagerName.
	/// </summary>
	public class StaticDataManager : MonoBehaviour
	{
        /// <summary>
        /// Collection for managing Managers working on different variant groups and names by setting the unique name.
        /// </summary>
        public class ManagerCollection
        {
            /// <summary>
            /// A static dictionary shared by every manager. Entries are removed in OnDestroy, so a
            /// destroyed manager cannot be returned after a scene unload.
            /// </summary>
            private Dictionary<string, StaticDataManager> m_ActiveManagers = new Dictionary<string, StaticDataManager>();

            /// <summary>
            /// Returns true is the manager is already logged against a manager name
            /// </summary>
            /// <returns><c>true</c>, if value was containsed, <c>false</c> otherwise.</returns>
            /// <param name="lManager">L manager.</param>
            public bool ContainsValue(StaticDataManager lManager)
            {
                return m_ActiveManagers.ContainsValue(lManager);
            }

            /// <summary>
            /// Returns true if a manager is already logged against the given name
            /// </summary>
            /// <param name="lName">L name.</param>
            public bool ContainsKey(string lName)
            {
                // A null name counts as absent, because Dictionary.ContainsKey throws on a null
                // key.
                return lName != null && m_ActiveManagers.ContainsKey(lName);
            }

            /// <summary>
            /// Adds the manager to the internal dictionary.
            /// </summary>
            /// <param name="lName">L name.</param>
            /// <param name="lManager">L manager.</param>
            public void Add(string lName, StaticDataManager lManager)
            {
                // A manager already registered under any name is ignored. A new manager under an
                // existing name replaces the old one, though Start checks the name before calling
                // this.
                if (!m_ActiveManagers.ContainsValue(lManager))
                    m_ActiveManagers[lName] = lManager;
            }

            /// <summary>
            /// Remove a manager using a given name
            /// </summary>
            /// <param name="lName">L name.</param>
            public void Remove(string lName)
            {
                m_ActiveManagers.Remove(lName);
            }
        }

        [SerializeField]
        private string m_ManagerName;

		[SerializeField]
		private string m_DocumentName;
        public SelnoRelStaticDataCache.SelnoRelStaticDataCache Data { get { return m_Data; } }
        private SelnoRelStaticDataCache.SelnoRelStaticDataCache m_Data;

		[SerializeField]
		private string m_SelnoRelterName;

		[SerializeField]
		private string m_VariantName = "Default";

		[SerializeField]
		private bool m_UpdateRequestOnStart;


        public static ManagerCollection Managers { get { return m_Managers; } }
        private static ManagerCollection m_Managers = new ManagerCollection();


        /// <summary>
        /// When loaded this registers the manager and creates the static data cache. If requested it then
        /// compares the cached data with the server version and updates the cache. Errors are logged.
        /// </summary>
        void Start()
		{
            // On a duplicate name, the later manager is not registered but still builds its own
            // cache.
            if (!Managers.ContainsKey(m_ManagerName))
                Managers.Add(m_ManagerName, this);
            else
                Debug.LogError("Duplicate name detected for StaticDataManager > '" + m_ManagerName + "'. Ensure your managers have unique names or you may get the wrong manager back at runtime when requesting it.");

            // The cache is created in Start, so Data is null until Start has run.
            m_Data = new EvneDor.StaticDataAPI.SelnoRelStaticDataCache.SelnoRelStaticDataCache(SelnoRelterManager.Instance[m_SelnoRelterName], m_DocumentName, m_VariantName);

			if(this.m_UpdateRequestOnStart)
			{
				m_Data.GetLatestStaticData(
					delegate(SelnoRelError lError, GetStaticDataResponse lData) 
					{
						//if we have an error against content
						if (lError != null)
						{
							Debug.LogError("Error getting data: " + lError.message);
						}
						else
						{
							Debug.Log("Data recieved.");
						}
					});
			}
		}

        void OnDestroy()
        {
            // Only the instance that actually owns the registration removes the name. A rejected
            // duplicate therefore cannot unregister the original manager.
            if (Managers.ContainsValue(this))
                Managers.Remove(m_ManagerName);
        }


	}
}
