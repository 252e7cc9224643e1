/*
 * Keeps eight server and URL strings as plain settable properties, named like the read-only
 * getters of LineAppServerInfoForAndroid but without pushServer.
 */
namespace Zenletia.Model {
	public class LineAppServerInfoForIOS {
		public string gameServerIP { get; set; }
		public string guestAuthServer { get; set; }
		public string termsUrl { get; set; }
		public string cdnServer { get; set; }
		public string billingGWServer { get; set; }
		public string httpsServer { get; set; }
		public string sccServer { get; set; }
		public string proxyServer { get; set; }
	}
}
