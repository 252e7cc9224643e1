using Zenletia.Support;

namespace Zenletia.World.PetShop
{
	/// <summary>
	/// The pet shop that the pet shop's pages (Layer) belong to. Nothing beyond the layer base is
	/// called.
	/// </summary>
	public class PetShopLayer : BareLayer
	{
	}
}
