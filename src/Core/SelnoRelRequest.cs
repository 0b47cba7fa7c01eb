using System;
using System.Collections.Generic;

namespace EvneDor
{
	/// <summary>
	/// Base of every request. The result fields are filled by the selnorelter when the batch
	/// returns, and are not sent.
	/// </summary>
	public class SelnoRelRequest : SelnoRelObject
	{
		public SelnoRelError selnorelError;
		public SelnoRelResponse selnorelResponse;
		public Action<SelnoRelRequest> selnorelRequestCompleteCallback;
		/// <summary>
		/// A cancelled request gets no callback when its batch returns.
		/// </summary>
		public bool Cancelled;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.SelnoRelRequest";
		}
	}

	public class SelnoRelResponse : SelnoRelObject
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.SelnoRelResponse";
		}
	}

	public class SelnoRelError : SelnoRelResponse
	{
		public string message;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.SelnoRelError";
			json["message"] = message;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			message = SafeDeserialisation.GetValueOrDefault<string>(json, "message");
			base.Deserialise(json);
		}
	}

	/// <summary>
	/// The server refused the request's session.
	/// </summary>
	public class SessionAuthenticationError : SelnoRelError
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.SessionAuthenticationError";
		}
	}

	/// <summary>
	/// Made on the client when the server could not be reached or did not answer in time.
	/// </summary>
	public class SelnorelNetworkAccessError : SelnoRelError
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.SelnorelNetworkAccessError";
		}
	}
}
