using System.Collections.Generic;
using EvneDor;

namespace EvneDor.StaticDataAPI.Core
{
	/// <summary>
	/// Downloads a static data document. The server answers with a GetStaticDataResponse.
	/// </summary>
	public class GetStaticDataRequest : SelnoRelRequest
	{
		public string DocumentName;

		protected override void SerialiseMembers (Dictionary<string, object> json)
		{
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.StaticDataAPI.Core.GetStaticDataRequest";
			json ["DocumentName"] = DocumentName;
		}

		public override void Deserialise (Dictionary<string, object> json)
		{
			DocumentName = json.GetValueOrDefault<string> ("DocumentName");
			base.Deserialise (json);
		}
	}
}
