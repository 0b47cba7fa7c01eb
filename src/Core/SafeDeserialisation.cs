using System;
using System.Collections.Generic;
using System.Globalization;

namespace EvneDor
{
	/// <summary>
	/// Reads values out of parsed JSON without throwing.
	/// </summary>
	public static class SafeDeserialisation
	{
		/// <summary>
		/// default(T) for a null dictionary, a missing key, or a null or unconvertible value. JSON
		/// numbers (long or double) are converted to the numeric type asked for.
		/// </summary>
		public static T GetValueOrDefault<T>(this Dictionary<string, object> json, string key)
		{
			object value;
			if (json == null || key == null || !json.TryGetValue(key, out value))
			{
				return default(T);
			}
			if (value is T)
			{
				return (T)value;
			}
			if ((value is long || value is double) && typeof(T).IsPrimitive && typeof(T) != typeof(bool) && typeof(T) != typeof(char))
			{
				try
				{
					return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
				}
				catch (OverflowException)
				{
				}
			}
			return default(T);
		}

		/// <summary>
		/// The list's elements as an array; an empty array for null.
		/// </summary>
		public static T[] SafelyToArray<T>(this List<T> list)
		{
			return list == null ? new T[0] : list.ToArray();
		}
	}
}
