/*
 * A minimal store item with an id and a name. StoreItem extends it with costs, rewards and flags,
 * and writes both fields again in its own serialisation.
 */
using System.Collections.Generic;
using EvneDor;
namespace EvneDor.Store.Core
{
    public class ClientStoreItem : EvneDorSerialisable
    {
        public int ItemId;
        public string Name;
        protected override void SerialiseMembers(Dictionary<string , object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Store.Core.ClientStoreItem";
            json["ItemId"] = ItemId;
            json["Name"] = Name;
        }
        public override void Deserialise(Dictionary<string , object> json)
        {
            // ItemId is read as long and narrowed to int.
            ItemId = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "ItemId");
            Name = SafeDeserialisation.GetValueOrDefault<string>(json, "Name");
            base.Deserialise(json);
        }
    }
}
