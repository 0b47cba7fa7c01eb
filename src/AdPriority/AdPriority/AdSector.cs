/*
 * Holds one ad sector's settings as exchanged with the server: a name, an optional provider list
 * and a nested metadata object. Each class writes its fields into a dictionary after the base
 * class has written its own, so its "$classname" entry replaces any the base set. On the way back
 * it reads its own fields first and then hands the dictionary to the base. The metadata can also
 * pull per-plugin tag strings out of a JSON text field.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.AdPriority.AdPriority
{
	public class AdSector : SelnoRelObject
	{
		public string Name;				// Name of Config field in FAS, should be unique
		public string[] _providers;		// optional
		public AdSectorMetaData metaData;

		public AdSector() {
		}

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);

			json["$classname"] = "EvneDor.AdPriority.AdPriority.AdSector";
			json["Name"] = Name;
			json["_providers"] = _providers;
			json["metaData"] = metaData;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			this.Name = json.GetValueOrDefault<string>("Name");
			// The list arrives as plain objects and is converted element by element to strings.
			this._providers = json.GetValueOrDefault<List<object>>("_providers").SafelyToArray<object>().ConvertArray<string>();
			// The nested dictionary is turned back into an object and cast, so the cast holds only
			// if that object is an AdSectorMetaData.
			this.metaData = (AdSectorMetaData)json.GetValueOrDefault<Dictionary<string, object>>("metaData").ConvertObject();
			base.Deserialise(json);
		}
	}

	public class AdSectorMetaData:SelnoRelObject {
		public string sectorType;			// optional
		public int impressionsCap;			// optional
		public int impressionsCooldown;		// optional
		public int gracePeriod;				// optional
		public string deviceBlacklist;		// optional
		public string minVersion;			// optional
		public string versionBlacklist;		// optional
		public string additionalMisc;		// optional

		public AdSectorMetaData() {
		}

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);

			json["$classname"] = "EvneDor.AdPriority.AdPriority.AdSectorMetaData";
			json["sectorType"] = sectorType;
			json["impressionsCap"] = impressionsCap;
			json["impressionsCooldown"] = impressionsCooldown;
			json["gracePeriod"] = gracePeriod;
			json["deviceBlacklist"] = deviceBlacklist;
			json["minVersion"] = minVersion;
			json["versionBlacklist"] = versionBlacklist;
			json["additionalMisc"] = additionalMisc;
		}

		public override void Deserialise(Dictionary<string, object> json) {
			this.sectorType = json.GetValueOrDefault<string>("sectorType");
			// Integers come out of the parsed JSON as long and are narrowed to int here; the same
			// holds for the two counts below.
			this.impressionsCap = (int)json.GetValueOrDefault<long>("impressionsCap");
			this.impressionsCooldown = (int)json.GetValueOrDefault<long>("impressionsCooldown");
			this.gracePeriod = (int)json.GetValueOrDefault<long>("gracePeriod");
			this.deviceBlacklist = json.GetValueOrDefault<string>("deviceBlacklist");
			this.minVersion = json.GetValueOrDefault<string>("minVersion");
			this.versionBlacklist = json.GetValueOrDefault<string>("versionBlacklist");
			this.additionalMisc = json.GetValueOrDefault<string>("additionalMisc");

			base.Deserialise(json);
		}

		// EXPECTED FORMAT  {"PluginTags":{"Admob":"user_muffins:123, control_cookies:potato_life"}}
		public Dictionary<string, string> ParsePluginTags() {
			// No text means no tags: an empty dictionary rather than null.
			if (string.IsNullOrEmpty(this.additionalMisc))
				return new Dictionary<string, string>();

			// Parse JSON in additionalMisc
			Dictionary<string, object> jsonPayload = EvneDor.MiniJSON.Json.Deserialize(this.additionalMisc) as Dictionary<string, object>;
				// Text that is not a JSON object, or an object without a PluginTags key, falls
				// through to the null return below.
				if (jsonPayload != null && jsonPayload.ContainsKey("PluginTags")) {
					Dictionary<string, object> lPluginTags = jsonPayload["PluginTags"] as Dictionary<string, object>;
					Dictionary<string, string> tags = new Dictionary<string, string>();
					foreach(var kvp in lPluginTags) {
						// A value that is not a string is stored as null under its key, e.g.
						// {"Admob":5} yields Admob -> null.
						tags.Add(kvp.Key, kvp.Value as string);
					}
					return tags;
			}
			return null;
		}

		/// <summary>
		/// Looks up one plugin's tag string, e.g. "Admob" in the expected format gives
		/// "user_muffins:123, control_cookies:potato_life". It returns null for an unknown plugin,
		/// and also when ParsePluginTags gives back either an empty dictionary or null.
		/// </summary>
		public string ParsePluginTag(string pluginName) {
			Dictionary<string, string> pluginTags = this.ParsePluginTags();

			if (pluginTags != null && pluginTags.ContainsKey(pluginName)) {
				return pluginTags[pluginName];
			}
			return null;
		}
	}
}
