/*
 * Holds the answer to a GetStaticDataTimeStampRequest as a JSON dictionary tagged with its
 * "$classname", so that ConvertObject can rebuild it from a reply.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.StaticDataAPI.Core
{
	/// <summary>
	/// The timestamp and variation of the server's latest copy of a document.
	/// </summary>
	public class GetStaticDataTimeStampResponse : SelnoRelResponse
	{
		public long TimeStamp;
		public string VariationName;

		protected override void SerialiseMembers (Dictionary<string, object> json)
		{
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.StaticDataAPI.Core.GetStaticDataTimeStampResponse";
			json ["TimeStamp"] = TimeStamp;
			json ["VariationName"] = VariationName;
		}

		public override void Deserialise (Dictionary<string, object> json)
		{
			// A missing or non-numeric TimeStamp reads as 0, because GetValueOrDefault returns
			// default(long) for it.
			TimeStamp = json.GetValueOrDefault<long> ("TimeStamp");
			VariationName = json.GetValueOrDefault<string> ("VariationName");
			base.Deserialise (json);
		}
	}
}
