/*
 * An error type for a failed purchase that carries only the inherited message. The message is
 * written and read explicitly under "message", alongside the base class's own keys.
 */
using System.Collections.Generic;
using EvneDor;
namespace EvneDor.Store.Core
{
    public class PurchaseFailed : SelnoRelError
    {
        protected override void SerialiseMembers(Dictionary<string , object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Store.Core.PurchaseFailed";
            json["message"] = message;
        }
        public override void Deserialise(Dictionary<string , object> json)
        {
            message = SafeDeserialisation.GetValueOrDefault<string>(json, "message");
            base.Deserialise(json);
        }
    }
}
