/*
 * A request for the list of store fronts. It carries one flag, ExcludeDoNotMigrate, which is
 * written and read as a boolean; GetStoreFrontsResponse is the matching reply.
 */
using System.Collections.Generic;
using EvneDor;
namespace EvneDor.Store.Core
{
    public class GetStoreFronts : SelnoRelRequest
    {
        public bool ExcludeDoNotMigrate;
        protected override void SerialiseMembers(Dictionary<string , object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Store.Core.GetStoreFronts";
            json["ExcludeDoNotMigrate"] = ExcludeDoNotMigrate;
        }
        public override void Deserialise(Dictionary<string , object> json)
        {
            ExcludeDoNotMigrate = SafeDeserialisation.GetValueOrDefault<bool>(json, "ExcludeDoNotMigrate");
            base.Deserialise(json);
        }
    }
}
