using System.Collections.Generic;
using UnityEngine;

namespace EvneDor
{
	/// <summary>
	/// The game's selnorelters by name. It runs their Update each frame and their Destroy when it
	/// is destroyed.
	/// </summary>
	public class SelnoRelterManager : MonoBehaviour
	{
		private static SelnoRelterManager m_Instance;

		private Dictionary<string, BasicSelnoRelter> m_SelnoRelters = new Dictionary<string, BasicSelnoRelter>();

		/// <summary>
		/// An existing component in the scene is reused before a new one is created.
		/// </summary>
		public static SelnoRelterManager Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = FindObjectOfType<SelnoRelterManager>();
					if (m_Instance == null)
					{
						GameObject managerGameObject = new GameObject("SelnoRelterManager");
						DontDestroyOnLoad(managerGameObject);
						m_Instance = managerGameObject.AddComponent<SelnoRelterManager>();
					}
				}
				return m_Instance;
			}
		}

		/// <summary>
		/// The selnorelter registered under the name, or null.
		/// </summary>
		public BasicSelnoRelter this[string name]
		{
			get
			{
				BasicSelnoRelter selnorelter;
				m_SelnoRelters.TryGetValue(name, out selnorelter);
				return selnorelter;
			}
			set
			{
				m_SelnoRelters[name] = value;
			}
		}

		private void Update()
		{
			foreach (BasicSelnoRelter selnorelter in new List<BasicSelnoRelter>(m_SelnoRelters.Values))
			{
				selnorelter.Update();
			}
		}

		private void OnDestroy()
		{
			foreach (BasicSelnoRelter selnorelter in m_SelnoRelters.Values)
			{
				selnorelter.Destroy();
			}
		}
	}
}
