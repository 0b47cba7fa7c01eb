/*
 * Defines the JSON shapes for bulletins and for the requests and responses that fetch them through
 * the SelnoRel client. Each type writes its fields into a dictionary after its base type has
 * written its own, then tags it with its fully qualified $classname. On the way back, each type
 * reads its fields and then hands the dictionary to its base. The client's HandleResponses builds
 * each returned entry from that $classname, so a response type is recognised only when its string
 * matches. Bulletins form a hierarchy: user bulletins add sender and target fields, receipt
 * bulletins add a received time and a nested original bulletin, and global bulletins add a start
 * and end timestamp.
 */
using System;
using System.Collections.Generic;
using EvneDor;
using EvneDor.MiniJSON;
using UnityEngine;
using Object = UnityEngine.Object;
using SpecialUnityTypes;

namespace EvneDor.Bulletin.Core
{
	public class GlobalBulletin : Bulletin
	{
		public long StartTimestamp;
		public long EndTimestamp;

		#region FNO

		/// <summary>
		/// The base call runs first, so the $classname set here replaces the one Bulletin wrote,
		/// and the inherited keys are written again with the same values.
		/// </summary>
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Bulletin.Core.GlobalBulletin";
			json["StartTimestamp"] = StartTimestamp;
			json["EndTimestamp"] = EndTimestamp;
			json["UniqueIdentifier"] = UniqueIdentifier;
			json["Identifier"] = Identifier;
			json["Priority"] = Priority;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			StartTimestamp = SafeDeserialisation.GetValueOrDefault<long>(json, "StartTimestamp");
			EndTimestamp = SafeDeserialisation.GetValueOrDefault<long>(json, "EndTimestamp");
			UniqueIdentifier = SafeDeserialisation.GetValueOrDefault<long>(json, "UniqueIdentifier");
			Identifier = SafeDeserialisation.GetValueOrDefault<string>(json, "Identifier");
			Priority = (int) SafeDeserialisation.GetValueOrDefault<long>(json, "Priority");
			base.Deserialise(json);
		}

		#endregion
	}


    /// <summary>
    /// Bulletins have been moved into their own namespace, to allow for clashes with other projects if you have a bulletin concept that you can't migrate.
    /// </summary>
    public class Bulletin : SelnoRelObject
	{
		/// <summary>
		/// Marked obsolete so that callers get a compiler warning, yet it is still written and read
		/// under its own key next to Identifier, so both keys stay in the JSON.
		/// </summary>
		[Obsolete("Use Identifier instead.")] public long UniqueIdentifier;
		public string Identifier;
		public int Priority;

		#region FNO

		/// <summary>
		/// Each override calls its base first and then sets $classname, so the most derived type
		/// wins. For a ReceiptBulletin, the chain through UserBulletin and Bulletin writes
		/// $classname at least three times, and ReceiptBulletin's write is the one kept.
		/// </summary>
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Bulletin.Core.Bulletin";
			json["UniqueIdentifier"] = UniqueIdentifier;
			json["Identifier"] = Identifier;
			json["Priority"] = Priority;
		}

		/// <summary>
		/// Fields are filled before base.Deserialise runs, the reverse of the order used in
		/// SerialiseMembers.
		/// </summary>
		public override void Deserialise(Dictionary<string, object> json)
		{
			UniqueIdentifier = SafeDeserialisation.GetValueOrDefault<long>(json, "UniqueIdentifier");
			Identifier = SafeDeserialisation.GetValueOrDefault<string>(json, "Identifier");
			// Whole JSON numbers are read as long and narrowed to int; in the default unchecked
			// context a value beyond the int range keeps only its low 32 bits, so 4294967297
			// becomes 1.
			Priority = (int) SafeDeserialisation.GetValueOrDefault<long>(json, "Priority");
			base.Deserialise(json);
		}

		#endregion
	}

	/// <summary>
	/// The client's Send puts its serialised form into the r array, and the entry at the same
	/// position in the reply is attached to it as selnorelResponse or selnorelError.
	/// </summary>
	public class GetActiveBulletins : SelnoRelRequest
	{
		public long DebugTimeOffset;
		public long LocalTimeOffset;

		#region FNO

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Bulletin.Core.GetActiveBulletins";
			json["DebugTimeOffset"] = DebugTimeOffset;
			json["LocalTimeOffset"] = LocalTimeOffset;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			DebugTimeOffset = SafeDeserialisation.GetValueOrDefault<long>(json, "DebugTimeOffset");
			LocalTimeOffset = SafeDeserialisation.GetValueOrDefault<long>(json, "LocalTimeOffset");
			base.Deserialise(json);
		}

		#endregion
	}

	public class GetActiveBulletinsResponse : SelnoRelResponse
	{
		public Bulletin[] Bulletins;

		#region FNO

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Bulletin.Core.GetActiveBulletinsResponse";
			json["Bulletins"] = Bulletins;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			// The entries arrive as a List<object>, which is copied into an object array and
			// passed to EvneDorTools.ConvertArray to produce the Bulletin array.
			Bulletins = EvneDorTools.ConvertArray<Bulletin>(
				SafeDeserialisation.SafelyToArray<object>(
					SafeDeserialisation.GetValueOrDefault<List<object>>(json, "Bulletins")));
			base.Deserialise(json);
		}

		#endregion
	}

	public class ReceiptBulletin : UserBulletin
	{
		public long ReceivedTimestamp;
		public Bulletin OriginalBulletin;

		#region FNO

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Bulletin.Core.ReceiptBulletin";
			json["ReceivedTimestamp"] = ReceivedTimestamp;
			json["OriginalBulletin"] = OriginalBulletin;
			json["TargetUserIdentifier"] = TargetUserIdentifier;
			json["SourceUserIdentifier"] = SourceUserIdentifier;
			json["RequestedReceipt"] = RequestedReceipt;
			json["SentTimestamp"] = SentTimestamp;
			json["UniqueIdentifier"] = UniqueIdentifier;
			json["Identifier"] = Identifier;
			json["Priority"] = Priority;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			ReceivedTimestamp = SafeDeserialisation.GetValueOrDefault<long>(json, "ReceivedTimestamp");
			// The explicit cast throws InvalidCastException if ConvertObject yields something
			// other than a Bulletin, while a null result passes through and leaves
			// OriginalBulletin null.
			OriginalBulletin = (Bulletin) EvneDorTools.ConvertObject(
				SafeDeserialisation.GetValueOrDefault<Dictionary<string, object>>(json, "OriginalBulletin"));
			TargetUserIdentifier = SafeDeserialisation.GetValueOrDefault<string>(json, "TargetUserIdentifier");
			SourceUserIdentifier = SafeDeserialisation.GetValueOrDefault<string>(json, "SourceUserIdentifier");
			RequestedReceipt = SafeDeserialisation.GetValueOrDefault<bool>(json, "RequestedReceipt");
			SentTimestamp = SafeDeserialisation.GetValueOrDefault<long>(json, "SentTimestamp");
			UniqueIdentifier = SafeDeserialisation.GetValueOrDefault<long>(json, "UniqueIdentifier");
			Identifier = SafeDeserialisation.GetValueOrDefault<string>(json, "Identifier");
			Priority = (int) SafeDeserialisation.GetValueOrDefault<long>(json, "Priority");
			base.Deserialise(json);
		}

		#endregion
	}


	public class UserBulletin : Bulletin
	{
		public string TargetUserIdentifier;
		public string SourceUserIdentifier;
		public bool RequestedReceipt;
		public long SentTimestamp;

		#region FNO

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Bulletin.Core.UserBulletin";
			json["TargetUserIdentifier"] = TargetUserIdentifier;
			json["SourceUserIdentifier"] = SourceUserIdentifier;
			json["RequestedReceipt"] = RequestedReceipt;
			json["SentTimestamp"] = SentTimestamp;
			json["UniqueIdentifier"] = UniqueIdentifier;
			json["Identifier"] = Identifier;
			json["Priority"] = Priority;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			TargetUserIdentifier = SafeDeserialisation.GetValueOrDefault<string>(json, "TargetUserIdentifier");
			SourceUserIdentifier = SafeDeserialisation.GetValueOrDefault<string>(json, "SourceUserIdentifier");
			RequestedReceipt = SafeDeserialisation.GetValueOrDefault<bool>(json, "RequestedReceipt");
			SentTimestamp = SafeDeserialisation.GetValueOrDefault<long>(json, "SentTimestamp");
			UniqueIdentifier = SafeDeserialisation.GetValueOrDefault<long>(json, "UniqueIdentifier");
			Identifier = SafeDeserialisation.GetValueOrDefault<string>(json, "Identifier");
			Priority = (int) SafeDeserialisation.GetValueOrDefault<long>(json, "Priority");
			base.Deserialise(json);
		}

		#endregion
	}


	/// <summary>
	/// Carries only a document name and, like GetActiveBulletins, is matched to its reply by its
	/// position in the batch.
	/// </summary>
	public class GetDebugBulletins : SelnoRelRequest
	{
		public string DebugDocumentName;

		#region FNO

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Bulletin.Core.GetDebugBulletins";
			json["DebugDocumentName"] = DebugDocumentName;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			DebugDocumentName = SafeDeserialisation.GetValueOrDefault<string>(json, "DebugDocumentName");
			base.Deserialise(json);
		}

		#endregion
	}
}
