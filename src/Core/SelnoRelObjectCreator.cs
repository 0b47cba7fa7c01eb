using System;
using System.Reflection;

namespace EvneDor
{
	/// <summary>
	/// Builds the type that a "$classname" names.
	/// </summary>
	public static class SelnoRelObjectCreator
	{
		/// <summary>
		/// A new instance of the class of that full name from the loaded assemblies, or null when
		/// no such class can be made with no arguments.
		/// </summary>
		public static object CreateObject(string className)
		{
			if (string.IsNullOrEmpty(className))
			{
				return null;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(className);
				if (type != null && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
				{
					return Activator.CreateInstance(type);
				}
			}
			return null;
		}
	}
}
