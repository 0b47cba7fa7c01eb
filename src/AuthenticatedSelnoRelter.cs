/*
 * Extends the encrypted request sender with an optional session whose id and handler are added to
 * the headers of each outgoing request.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor
{
	public class AuthenticatedSelnoRelter : EncryptedSelnoRelter
	{
		public AuthenticatedSelnoRelter(List<string> endPointUrls, Options defaultOptions) : base(endPointUrls, defaultOptions) {
		}

		public SelnoRelSession Session { get; set; }

		public override void PopulateRequestHeaders(Dictionary<string, string> headers, Options options)
		{
			base.PopulateRequestHeaders(headers, options);

            // Without a Session no session headers are added, so requests carry only the headers
            // the base filled in above.
            if (Session != null)
            {
                headers["sessionid"] = Session.SessionId;
				// Reuse the clientversion sent through from Basic SelnoRelter
                headers["sessionhandler"] = Session.SessionHandler;
            }
		}
	}
}
