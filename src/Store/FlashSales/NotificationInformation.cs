using System.Collections.Generic;
using EvneDor;
namespace EvneDor.Store.FlashSales
{
    /// <summary>
    /// Dialog text and media for a flash sale. Both fields are null when missing from the JSON.
    /// </summary>
    public class NotificationInformation : SelnoRelObject
    {
        public string Message;
        public string MediaURL;
        protected override void SerialiseMembers(Dictionary<string , object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Store.FlashSales.NotificationInformation";
            json["Message"] = Message;
            json["MediaURL"] = MediaURL;
        }
        public override void Deserialise(Dictionary<string , object> json)
        {
            Message = SafeDeserialisation.GetValueOrDefault<string>(json, "Message");
            MediaURL = SafeDeserialisation.GetValueOrDefault<string>(json, "MediaURL");
            base.Deserialise(json);
        }
    }
}
