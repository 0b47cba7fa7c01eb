/*
 * The reply to GetStoreFronts, holding the store fronts array.
 */
using System.Collections.Generic;
using EvneDor;
namespace EvneDor.Store.Core
{
    public class GetStoreFrontsResponse : SelnoRelResponse
    {
        public StoreFront[] StoreFronts;
        protected override void SerialiseMembers(Dictionary<string , object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Store.Core.GetStoreFrontsResponse";
            json["StoreFronts"] = StoreFronts;
        }
        public override void Deserialise(Dictionary<string , object> json)
        {
            // Unlike StoreFront.Items, which goes through the full serialiser bridge, this list is
            // converted with SafelyToArray and then EvneDorTools.ConvertArray.
            StoreFronts = EvneDorTools.ConvertArray<StoreFront>(SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "StoreFronts")));
            base.Deserialise(json);
        }
    }
}
