/*
 * The base type for store costs. Its Encrypt does nothing, so StoreItem can call Encrypt on every
 * cost and only subclasses such as InAppPurchaseCost change their fields.
 */
using System.Collections.Generic;
using EvneDor;
namespace EvneDor.Store.Core
{
    public class StoreCostPackage : SelnoRelObject
    {
        protected override void SerialiseMembers(Dictionary<string , object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Store.Core.StoreCostPackage";
        }
        public override void Deserialise(Dictionary<string , object> json)
        {
            base.Deserialise(json);
        }
        public virtual void Encrypt()
        {
        }
    }
}
