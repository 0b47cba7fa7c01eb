/*
 * A store reward package that grants a theme, identified by the Theme string.
 */
using System.Collections.Generic;
using EvneDor.Store.Core;
using EvneDor;

namespace EvneDor.Arnold.StoreItems
{
	public class ThemeRewardPackage : StoreRewardPackage
	{
		public string Theme;

		public ThemeRewardPackage() {
		}

		protected override void SerialiseMembers(Dictionary<string, object> json) {
			base.SerialiseMembers (json);

			json["$classname"] = "EvneDor.Arnold.StoreItems.ThemeRewardPackage";
			json["Theme"] = Theme;
		}

		public override void Deserialise (Dictionary<string, object> json)
		{
			// Only the theme is read here; the base package reads the remaining fields.
			Theme = json.GetValueOrDefault<string>("Theme");
			base.Deserialise (json);
		}
	}
}
