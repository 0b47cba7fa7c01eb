// Plain stand-in for the Unity engine: Application, its enums, and Debug, which writes to the
// console.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor,
		OSXWebPlayer,
		WindowsWebPlayer,
		WindowsEditor,
		IPhonePlayer,
		Android,
		LinuxPlayer,
		WebGLPlayer,
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	public static class Application
	{
		private static string s_DataPath;
		private static string s_PersistentDataPath;

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		/// <summary>
		/// The working directory until the host sets it. Setting it starts afresh, as a new run
		/// does: PlayerPrefs are read again from the folder's file.
		/// </summary>
		public static string dataPath
		{
			get { return s_DataPath ?? Directory.GetCurrentDirectory(); }
			set
			{
				s_DataPath = value;
				PlayerPrefs.s_Prefs = null;
			}
		}

		/// <summary>
		/// The writable folder for the game's own files: dataPath until the host sets another.
		/// </summary>
		public static string persistentDataPath
		{
			get { return s_PersistentDataPath ?? dataPath; }
			set { s_PersistentDataPath = value; }
		}

		/// <summary>
		/// Reachable until the host switches it.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}
}
