using System.Collections.Generic;
using EvneDor;

namespace EvneDor.StaticDataAPI.Core
{
	/// <summary>
	/// Asks the server for the timestamp of its latest copy of a static data document. The server
	/// answers with a GetStaticDataTimeStampResponse.
	/// </summary>
	public class GetStaticDataTimeStampRequest : SelnoRelRequest
	{
		public string DocumentName;

		protected override void SerialiseMembers (Dictionary<string, object> json)
		{
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.StaticDataAPI.Core.GetStaticDataTimeStampRequest";
			json ["DocumentName"] = DocumentName;
		}

		public override void Deserialise (Dictionary<string, object> json)
		{
			DocumentName = json.GetValueOrDefault<string> ("DocumentName");
			base.Deserialise (json);
		}
	}
}
