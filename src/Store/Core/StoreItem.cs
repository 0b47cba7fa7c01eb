/*
 * A full store item that adds enabled and consumable flags, two cost lists, rewards and discount
 * data to ClientStoreItem. Serialisation writes every field, including the inherited ItemId and
 * Name. Encrypt walks all three package arrays so that each package can scramble its own fields.
 */
using System.Collections.Generic;
using EvneDor;
namespace EvneDor.Store.Core
{
    public class StoreItem : ClientStoreItem
    {
        public bool ItemEnabled;
        public bool Consumable;
        public StoreCostPackage[] Costs;
        public StoreCostPackage[] CostsAlt;
        public StoreRewardPackage[] Rewards;
        public string MetaTag;
        public bool IsDiscounted;
        public float DiscountValue;
        protected override void SerialiseMembers(Dictionary<string , object> json)
        {
            base.SerialiseMembers(json);
            // Assigned after base.SerialiseMembers, so this name replaces the ClientStoreItem name
            // that the base call wrote under the same key. ItemId and Name below are likewise
            // written again with the same values.
            json["$classname"] = "EvneDor.Store.Core.StoreItem";
            json["ItemEnabled"] = ItemEnabled;
            json["Consumable"] = Consumable;
            json["Costs"] = Costs;
            json["CostsAlt"] = CostsAlt;
            json["Rewards"] = Rewards;
            json["MetaTag"] = MetaTag;
            json["IsDiscounted"] = IsDiscounted;
            json["DiscountValue"] = DiscountValue;
            json["ItemId"] = ItemId;
            json["Name"] = Name;
        }
        public override void Deserialise(Dictionary<string , object> json)
        {
            ItemEnabled = SafeDeserialisation.GetValueOrDefault<bool>(json, "ItemEnabled");
            Consumable = SafeDeserialisation.GetValueOrDefault<bool>(json, "Consumable");
            // Costs and CostsAlt are typed as StoreCostPackage, so an array may mix base packages
            // with subclasses such as InAppPurchaseCost.
            Costs = EvneDorTools.ConvertArray<StoreCostPackage>(SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "Costs")));
            CostsAlt = EvneDorTools.ConvertArray<StoreCostPackage>(SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "CostsAlt")));
            Rewards = EvneDorTools.ConvertArray<StoreRewardPackage>(SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "Rewards")));
            MetaTag = SafeDeserialisation.GetValueOrDefault<string>(json, "MetaTag");
            IsDiscounted = SafeDeserialisation.GetValueOrDefault<bool>(json, "IsDiscounted");
            // DiscountValue is read directly as a float, whereas the integer fields are read as
            // long and narrowed.
            DiscountValue = SafeDeserialisation.GetValueOrDefault<float>(json, "DiscountValue");
            ItemId = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "ItemId");
            Name = SafeDeserialisation.GetValueOrDefault<string>(json, "Name");
            base.Deserialise(json);
        }
        /// <summary>
        /// Each package's virtual Encrypt runs, so base StoreCostPackage and StoreRewardPackage
        /// entries stay unchanged and InAppPurchaseCost entries get their ids encrypted. Null or
        /// empty arrays are skipped.
        /// </summary>
        public void Encrypt()
        {
            if (Costs != null && Costs.Length > 0)
            {
                foreach (StoreCostPackage package in Costs)
                {
                    package.Encrypt();
                }
            }
            if (CostsAlt != null && CostsAlt.Length > 0)
            {
                foreach (StoreCostPackage package in CostsAlt)
                {
                    package.Encrypt();
                }
            }
            if (Rewards != null && Rewards.Length > 0)
            {
                foreach (StoreRewardPackage reward in Rewards)
                {
                    reward.Encrypt();
                }
            }
        }
    }
}
