/*
 * Login result holding auth and token strings plus app info, server address and profile; each
 * *Container property returns the same object as appInfo, serverAddress or profile and adds no
 * state.
 */
namespace Zenletia.Model
{
    public class LineAppInfoResultContainer
    {
        public string authType { get; set; }
		public string verifyToken { get; set; }
		public string accessToken { get; set; }
		public string loginType { get; set; }
        public LineAppInfo appInfo { get; set;}
        public LineAppServerInfoForAndroid serverAddress { get; set; }
		public LineAppProfileInfo profile { get; set; }
        public LineAppInfo appInfoContainer { get { return this.appInfo; } }
        public LineAppServerInfoForAndroid serverInfoContainer { get { return this.serverAddress; } }
		public LineAppProfileInfo profileContainer { get { return profile; } }
    }
}
