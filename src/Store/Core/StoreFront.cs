/*
 * A named store front that groups StoreItems under an id and a meta tag. Its items are rebuilt
 * through the full serialiser bridge with StoreItem as the target type. Encrypt passes down to
 * each item, which in turn encrypts its cost and reward packages.
 */
using System.Collections.Generic;
using EvneDor;
namespace EvneDor.Store.Core
{
    public class StoreFront : SelnoRelObject
    {
        public int StoreFrontId;
        public string Name;
        public StoreItem[] Items;
        public string MetaTag;
        protected override void SerialiseMembers(Dictionary<string , object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Store.Core.StoreFront";
            json["StoreFrontId"] = StoreFrontId;
            json["Name"] = Name;
            json["Items"] = Items;
            json["MetaTag"] = MetaTag;
        }
        public override void Deserialise(Dictionary<string , object> json)
        {
            StoreFrontId = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "StoreFrontId");
            Name = SafeDeserialisation.GetValueOrDefault<string>(json, "Name");
            Items = EvneDorTools.ConvertArray<StoreItem>(SelnoRelFullSerialiserBridge.Deserialise(typeof(StoreItem), SafeDeserialisation.GetValueOrDefault<List<object>>(json, "Items")));
            MetaTag = SafeDeserialisation.GetValueOrDefault<string>(json, "MetaTag");
            base.Deserialise(json);
        }
        /// <summary>
        /// A null or empty Items array leaves nothing to do. Otherwise each element is called
        /// directly, so every element must be non-null.
        /// </summary>
        public void Encrypt()
        {
            if (Items != null && Items.Length > 0)
            {
                for (int i = 0; i < Items.Length; i++)
                {
                    Items[i].Encrypt();
                }
            }
        }
    }
}
