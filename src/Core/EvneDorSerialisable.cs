using System.Collections.Generic;
using EvneDor.MiniJSON;

namespace EvneDor
{
	/// <summary>
	/// Base of everything sent or received: a type writes its fields into a JSON dictionary and
	/// reads them back from one.
	/// </summary>
	public class EvneDorSerialisable
	{
		protected virtual void SerialiseMembers(Dictionary<string, object> json)
		{
		}

		public virtual void Deserialise(Dictionary<string, object> json)
		{
		}

		/// <summary>
		/// The JSON text of the dictionary that SerialiseMembers fills.
		/// </summary>
		public string Serialise()
		{
			return Json.Serialize(this);
		}

		internal Dictionary<string, object> SerialiseToDictionary()
		{
			Dictionary<string, object> json = new Dictionary<string, object>();
			SerialiseMembers(json);
			return json;
		}
	}

	public class SelnoRelObject : EvneDorSerialisable
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.SelnoRelObject";
		}
	}
}
