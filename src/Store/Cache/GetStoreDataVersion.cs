/*
 * A request and response pair that asks the server for the store data's version numbers. The
 * request carries nothing but its type name, and the response returns RevisionNumber and
 * CriticalVersion as ints.
 */
using System.Collections.Generic;
using EvneDor;
namespace EvneDor.Store.Cache
{
    public class GetStoreDataVersion : SelnoRelRequest
    {
        public GetStoreDataVersion()
        {
        }
        protected override void SerialiseMembers(Dictionary<string , object> json)
        {
            base.SerialiseMembers(json);
            // Assigned after base.SerialiseMembers, so this type's name replaces whatever the base
            // wrote under the same key.
            json["$classname"] = "EvneDor.Store.Cache.GetStoreDataVersion";
        }
        public override void Deserialise(Dictionary<string , object> json)
        {
            base.Deserialise(json);
        }
    }
    public class GetStoreDataVersionResponse : SelnoRelResponse
    {
        public int RevisionNumber;
        public int CriticalVersion;
        protected override void SerialiseMembers(Dictionary<string , object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Store.Cache.GetStoreDataVersionResponse";
            json["RevisionNumber"] = RevisionNumber;
            json["CriticalVersion"] = CriticalVersion;
        }
        public override void Deserialise(Dictionary<string , object> json)
        {
            // Numbers are read as long and narrowed to int. In an unchecked context, a value
            // beyond int range wraps instead of throwing.
            RevisionNumber = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "RevisionNumber");
            CriticalVersion = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "CriticalVersion");
            base.Deserialise(json);
        }
    }
}
