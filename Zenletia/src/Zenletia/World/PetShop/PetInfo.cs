namespace Zenletia.World.PetShop
{
	/// <summary>
	/// One pet as the pet shop lists it (IPetInfoList); no member is read yet.
	/// </summary>
	public class PetInfo
	{
	}
}
