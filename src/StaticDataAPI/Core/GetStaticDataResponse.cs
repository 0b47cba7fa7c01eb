using System.Collections.Generic;
using EvneDor;

namespace EvneDor.StaticDataAPI.Core
{
	/// <summary>
	/// A static data document: its timestamp, its variation and its content, which the game
	/// reads. The cache stores it in PlayerPrefs as its Serialise text.
	/// </summary>
	public class GetStaticDataResponse : SelnoRelResponse
	{
		public long TimeStamp;
		public string VariationName;
		public Dictionary<string, object> Data;

		protected override void SerialiseMembers (Dictionary<string, object> json)
		{
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.StaticDataAPI.Core.GetStaticDataResponse";
			json ["TimeStamp"] = TimeStamp;
			json ["VariationName"] = VariationName;
			json ["Data"] = Data;
		}

		public override void Deserialise (Dictionary<string, object> json)
		{
			TimeStamp = json.GetValueOrDefault<long> ("TimeStamp");
			VariationName = json.GetValueOrDefault<string> ("VariationName");
			Data = json.GetValueOrDefault<Dictionary<string, object>> ("Data");
			base.Deserialise (json);
		}
	}
}
