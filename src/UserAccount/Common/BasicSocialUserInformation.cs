using System.Collections.Generic;
using EvneDor;

namespace EvneDor.UserAccount.Common
{
	/// <summary>
	/// The user behind a leaderboard entry: an identifier and a display name.
	/// </summary>
	public class BasicSocialUserInformation : SelnoRelObject
	{
		public string Identifier;
		public string Name;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.UserAccount.Common.BasicSocialUserInformation";
			json["Identifier"] = Identifier;
			json["Name"] = Name;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			Identifier = SafeDeserialisation.GetValueOrDefault<string>(json, "Identifier");
			Name = SafeDeserialisation.GetValueOrDefault<string>(json, "Name");
			base.Deserialise(json);
		}
	}
}
