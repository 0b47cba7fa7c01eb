/*
 * Describes sale entries, each tying an item to a start and end date with a weekly-repeat flag,
 * and the response that returns a list of them. Both types write their fields into a dictionary
 * tagged with their $classname after their base has written its part. Both read their fields back
 * before calling their base.
 */
using SpecialUnityTypes;
using UnityEngine;

namespace EvneDor.CallToAction.CallToAction
{
	public class SalesData : SelnoRelObject
	{
		public string itemID;
		/// <summary>
		/// The dates stay as strings here; nothing in this type parses or compares them.
		/// </summary>
		public string startDate;
		public string endDate;
		public bool repeatWeekly;
		/// <summary>
		/// The empty-string default holds only for objects built in code; Deserialise overwrites it
		/// with whatever the lookup returns.
		/// </summary>
		public string additionalData = "";
        
        protected override void SerialiseMembers(System.Collections.Generic.Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.CallToAction.CallToAction.SalesData";
			json["itemID"] = itemID;
			json["startDate"] = startDate;
			json["endDate"] = endDate;
			json["repeatWeekly"] = repeatWeekly;
			json["additionalData"] = additionalData;
        }
    
        public override void Deserialise(System.Collections.Generic.Dictionary<string, object> json)
        {
			itemID = SafeDeserialisation.GetValueOrDefault<string>(json, "itemID");
			startDate = SafeDeserialisation.GetValueOrDefault<string>(json, "startDate");
			endDate = SafeDeserialisation.GetValueOrDefault<string>(json, "endDate");
			repeatWeekly = SafeDeserialisation.GetValueOrDefault<bool>(json, "repeatWeekly");
			additionalData = SafeDeserialisation.GetValueOrDefault<string>(json, "additionalData");
            base.Deserialise(json);
        }
    }

	public class SalesDataResponse : SelnoRelResponse
	{
		public SalesData[] sales;
        
        protected override void SerialiseMembers(System.Collections.Generic.Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.CallToAction.CallToAction.SalesDataResponse";
			json["sales"] = sales;
        }
    
        public override void Deserialise(System.Collections.Generic.Dictionary<string, object> json)
        {
            // The list under sales is copied into an object array and passed to
            // EvneDorTools.ConvertArray to build the SalesData array.
            sales = EvneDorTools.ConvertArray<SalesData>(SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<System.Collections.Generic.List<object>>(json, "sales")));
            base.Deserialise(json);
        }
    }
}
