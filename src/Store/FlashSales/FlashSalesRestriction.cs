using System.Collections.Generic;
using EvneDor;
namespace EvneDor.Store.FlashSales
{
    /// <summary>
    /// The base type for flash sale restrictions, with no fields of its own; the "$classname" of
    /// each element picks the subclass.
    /// </summary>
    public class FlashSalesRestriction : SelnoRelObject
    {
        protected override void SerialiseMembers(Dictionary<string , object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Store.FlashSales.FlashSalesRestriction";
        }
        public override void Deserialise(Dictionary<string , object> json)
        {
            base.Deserialise(json);
        }
    }
}
