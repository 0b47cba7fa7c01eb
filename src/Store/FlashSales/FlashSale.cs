/*
 * Describes a sale tied to a store item by OriginalItemId. It holds the sale's costs, rewards and
 * restrictions, its start, end, grace and recurrence values, purchase and notification counters,
 * and the dialog and banner shown for it. Serialisation writes every field under its own name
 * after the base keys. Deserialisation turns JSON numbers into int or long, lists into typed
 * arrays through EvneDorTools, and the two nested objects through EvneDorTools.ConvertObject.
 */
using System.Collections.Generic;
using EvneDor;
using EvneDor.Store.Core;
namespace EvneDor.Store.FlashSales
{
    public class FlashSale : SelnoRelObject
    {
        public int FlashSaleId;
        public bool SaleEnabled;
        public string Name;
        public int OriginalItemId;
        public string OriginalItemDisplayName;
        public int Priority;
        public FlashSalesRestriction[] Restrictions;
        public StoreCostPackage[] Costs;
        public StoreRewardPackage[] Rewards;
        /// <summary>
        /// StartTime and EndTime stay long from end to end, while the other numeric fields are
        /// narrowed to int on read.
        /// </summary>
        public long StartTime;
        public long EndTime;
        public int GraceTime;
        public int RecurrenceTime;
        public int RecurrenceTotal;
        public int PurchaseTotal;
        public bool MissedNotification;
        public int DisplayNotificationDialogMaxTimes;
        public int ClientDelay;
        public NotificationInformation DialogInfo;
        public BannerInformation BannerInfo;
        protected override void SerialiseMembers(Dictionary<string , object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Store.FlashSales.FlashSale";
            json["FlashSaleId"] = FlashSaleId;
            json["SaleEnabled"] = SaleEnabled;
            json["Name"] = Name;
            json["OriginalItemId"] = OriginalItemId;
            json["OriginalItemDisplayName"] = OriginalItemDisplayName;
            json["Priority"] = Priority;
            json["Restrictions"] = Restrictions;
            json["Costs"] = Costs;
            json["Rewards"] = Rewards;
            json["StartTime"] = StartTime;
            json["EndTime"] = EndTime;
            json["GraceTime"] = GraceTime;
            json["RecurrenceTime"] = RecurrenceTime;
            json["RecurrenceTotal"] = RecurrenceTotal;
            json["PurchaseTotal"] = PurchaseTotal;
            json["MissedNotification"] = MissedNotification;
            json["DisplayNotificationDialogMaxTimes"] = DisplayNotificationDialogMaxTimes;
            json["ClientDelay"] = ClientDelay;
            // DialogInfo and BannerInfo are stored as the objects themselves. As with the arrays
            // above, converting them to JSON is left to whatever serialises this dictionary.
            json["DialogInfo"] = DialogInfo;
            json["BannerInfo"] = BannerInfo;
        }
        public override void Deserialise(Dictionary<string , object> json)
        {
            // Each int field here is read as long and narrowed. In the default unchecked context,
            // a value such as 3000000000 wraps to -1294967296 instead of throwing.
            FlashSaleId = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "FlashSaleId");
            SaleEnabled = SafeDeserialisation.GetValueOrDefault<bool>(json, "SaleEnabled");
            Name = SafeDeserialisation.GetValueOrDefault<string>(json, "Name");
            OriginalItemId = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "OriginalItemId");
            OriginalItemDisplayName = SafeDeserialisation.GetValueOrDefault<string>(json, "OriginalItemDisplayName");
            Priority = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "Priority");
            // Restrictions, Costs and Rewards follow the same SafelyToArray and ConvertArray path
            // as StoreItem's package lists. Because Costs is typed as StoreCostPackage, it can
            // also hold InAppPurchaseCost entries.
            Restrictions = EvneDorTools.ConvertArray<FlashSalesRestriction>(SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "Restrictions")));
            Costs = EvneDorTools.ConvertArray<StoreCostPackage>(SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "Costs")));
            Rewards = EvneDorTools.ConvertArray<StoreRewardPackage>(SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "Rewards")));
            StartTime = SafeDeserialisation.GetValueOrDefault<long>(json, "StartTime");
            EndTime = SafeDeserialisation.GetValueOrDefault<long>(json, "EndTime");
            GraceTime = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "GraceTime");
            RecurrenceTime = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "RecurrenceTime");
            RecurrenceTotal = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "RecurrenceTotal");
            PurchaseTotal = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "PurchaseTotal");
            MissedNotification = SafeDeserialisation.GetValueOrDefault<bool>(json, "MissedNotification");
            DisplayNotificationDialogMaxTimes = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "DisplayNotificationDialogMaxTimes");
            ClientDelay = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "ClientDelay");
            // The explicit casts throw InvalidCastException if ConvertObject yields an object of
            // another type, while a null result passes through the cast as null.
            DialogInfo = (NotificationInformation)EvneDorTools.ConvertObject(SafeDeserialisation.GetValueOrDefault<Dictionary<string , object>>(json, "DialogInfo"));
            BannerInfo = (BannerInformation)EvneDorTools.ConvertObject(SafeDeserialisation.GetValueOrDefault<Dictionary<string , object>>(json, "BannerInfo"));
            base.Deserialise(json);
        }
    }
}
