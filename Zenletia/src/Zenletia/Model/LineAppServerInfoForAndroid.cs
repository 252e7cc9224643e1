/*
 * Stores nine server and URL settings in upper-case settable properties, then exposes each through
 * a lower-case read-only getter that returns it unchanged. Those getter names match the property
 * names of LineAppServerInfoForIOS, with pushServer as an extra one.
 */
namespace Zenletia.Model {
	public class LineAppServerInfoForAndroid {
		public string GAMESERVER_ADDRESS { get; set; }
		public string GUESTAUTHSERVER_ADDRESS { get; set; }
		public string LGTermsUrl { get; set; }
		public string CDNSERVER_ADDRESS { get; set; }
		public string BILLINGWSERVER_ADDRESS { get; set; }
		public string HTTPS_SERVER_ADDRESS { get; set; }
		public string SCCSERVER_ADDRESS { get; set; }
		public string LGPROXYSERVER_ADDRESS { get; set; }
		public string PUSH_SERVER_ADDRESS { get; set; }

		public string gameServerIP {
			get {
				return GAMESERVER_ADDRESS;
			}
		}

		public string guestAuthServer {
			get {
				return GUESTAUTHSERVER_ADDRESS;
			}
		}

		public string termsUrl {
			get {
				return LGTermsUrl;
			}
		}

		public string cdnServer {
			get {
				return CDNSERVER_ADDRESS;
			}
		}

		/// <summary>
		/// billingGWServer reads BILLINGWSERVER_ADDRESS, so setting that property is the only way
		/// to change what this getter returns.
		/// </summary>
		public string billingGWServer {
			get {
				return BILLINGWSERVER_ADDRESS;
			}
		}

		public string httpsServer {
			get {
				return HTTPS_SERVER_ADDRESS;
			}
		}

		public string sccServer {
			get {
				return SCCSERVER_ADDRESS;
			}
		}

		public string proxyServer {
			get {
				return LGPROXYSERVER_ADDRESS;
			}
		}

		public string pushServer {
			get {
				return PUSH_SERVER_ADDRESS;
			}
		}
	}
}
