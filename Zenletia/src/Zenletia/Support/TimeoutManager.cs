/*
 * A lazily created single instance carries two changeable timeouts: 10 seconds to connect and 20
 * for a request.
 */
namespace Zenletia.Support
{
	/// <summary>
	/// Network timeouts, in seconds.
	/// </summary>
	public class TimeoutManager
	{
		private static TimeoutManager _instance;

		public static TimeoutManager instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new TimeoutManager();
				}
				return _instance;
			}
		}

		public float connectTimeout = 10f;
		public float requestTimeout = 20f;
	}
}
