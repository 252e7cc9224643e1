// Stand-in for the ads service: no ads are shown.
namespace Zenletia.Support
{
	public static class UnityAdManager
	{
		public static void Create()
		{
		}
	}
}
