namespace Zenletia.World.PetShop
{
	/// <summary>
	/// One pet as the pet shop lists it (IPetInfoList); no member is read.
	/// </summary>
	public class PetInfo
	{
	}
}
