using System;
using System.Collections.Generic;
using System.Globalization;

namespace EvneDor
{
	/// <summary>
	/// Turns parsed JSON into the typed objects that its "$classname" tags name.
	/// </summary>
	public static class EvneDorTools
	{
		/// <summary>
		/// The object that the dictionary's "$classname" names, with its fields read from the
		/// dictionary; null for null or an unknown class.
		/// </summary>
		public static EvneDorSerialisable ConvertObject(this Dictionary<string, object> json)
		{
			if (json == null)
			{
				return null;
			}
			EvneDorSerialisable result = SelnoRelObjectCreator.CreateObject(json.GetValueOrDefault<string>("$classname")) as EvneDorSerialisable;
			if (result != null)
			{
				result.Deserialise(json);
			}
			return result;
		}

		/// <summary>
		/// Each element as a T: one already a T is kept, a dictionary goes through ConvertObject, a
		/// JSON number or string is converted to T; anything else becomes default(T).
		/// </summary>
		public static T[] ConvertArray<T>(this object[] array)
		{
			if (array == null)
			{
				return new T[0];
			}
			T[] result = new T[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				Dictionary<string, object> json = array[i] as Dictionary<string, object>;
				object element = json != null ? ConvertObject(json) : array[i];
				if (element is T)
				{
					result[i] = (T)element;
				}
				else if (element is string || element is long || element is double)
				{
					try
					{
						result[i] = (T)Convert.ChangeType(element, typeof(T), CultureInfo.InvariantCulture);
					}
					catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
					{
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A copy in which every value that is a "$classname" dictionary is converted; null for
		/// null.
		/// </summary>
		public static Dictionary<TKey, TValue> ConvertDictionary<TKey, TValue>(this Dictionary<TKey, TValue> dictionary)
		{
			if (dictionary == null)
			{
				return null;
			}
			Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>();
			foreach (KeyValuePair<TKey, TValue> pair in dictionary)
			{
				Dictionary<string, object> json = pair.Value as Dictionary<string, object>;
				object converted = json != null && json.ContainsKey("$classname") ? ConvertObject(json) : null;
				result[pair.Key] = converted is TValue ? (TValue)converted : pair.Value;
			}
			return result;
		}
	}

	/// <summary>
	/// Rebuilds lists of objects for fields that are typed by their element class.
	/// </summary>
	public static class SelnoRelFullSerialiserBridge
	{
		/// <summary>
		/// Each dictionary built as its "$classname" where it has one, else as type, with its
		/// fields read; other elements are kept as they are. An empty array for null.
		/// </summary>
		public static object[] Deserialise(Type type, List<object> list)
		{
			object[] result = list.SafelyToArray<object>();
			for (int i = 0; i < result.Length; i++)
			{
				Dictionary<string, object> json = result[i] as Dictionary<string, object>;
				if (json == null)
				{
					continue;
				}
				if (json.ContainsKey("$classname"))
				{
					result[i] = EvneDorTools.ConvertObject(json);
					continue;
				}
				EvneDorSerialisable item = Activator.CreateInstance(type) as EvneDorSerialisable;
				if (item != null)
				{
					item.Deserialise(json);
				}
				result[i] = item;
			}
			return result;
		}
	}
}
