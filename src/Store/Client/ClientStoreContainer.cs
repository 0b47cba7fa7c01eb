/*
 * Holds the store payload sent to clients. Both members are serialised as they stand and rebuilt
 * on read before the base class reads its own keys.
 */
using System.Collections.Generic;
using EvneDor;
using EvneDor.Store.Core;
namespace EvneDor.Store.Client
{
    /// <summary>
    /// Items stays as a raw dictionary. Prices is rebuilt through the Full Inspector bridge as
    /// EvneDorSerialisable objects.
    /// </summary>
    public class ClientStoreContainer : SelnoRelObject
    {
        public Dictionary<string, object> Items;
        public EvneDorSerialisable[] Prices;
        protected override void SerialiseMembers(Dictionary<string , object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Store.Client.ClientStoreContainer";
            json["Items"] = Items;
            // Prices is stored as the array object itself, and turning its elements into JSON is
            // left to whatever serialises this dictionary.
            json["Prices"] = Prices;
        }
        public override void Deserialise(Dictionary<string , object> json)
        {
            // The dictionary read from JSON is passed through EvneDorTools.ConvertDictionary
            // before it is kept.
            Items = EvneDorTools.ConvertDictionary(SafeDeserialisation.GetValueOrDefault<Dictionary<string , object>>(json, "Items"));
            Prices = EvneDorTools.ConvertArray<EvneDorSerialisable>(SelnoRelFullSerialiserBridge.Deserialise(typeof(EvneDorSerialisable), SafeDeserialisation.GetValueOrDefault<List<object>>(json, "Prices")));
            base.Deserialise(json);
        }
    }
}
