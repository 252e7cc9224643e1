// Stand-in for the store billing (in-app purchase) plug-in: no store is reached, and every purchase
// answers unpaid.
namespace Zenletia.Support
{
	public class IAP : SingletonGameobject<IAP>
	{
		public class PurchaseResultInfo
		{
		}
	}
}
