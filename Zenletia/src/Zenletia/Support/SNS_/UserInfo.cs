namespace Zenletia.Support.SNS_
{
	/// <summary>
	/// The signed-in SNS user (ISNS.UserInfo); no member is read yet.
	/// </summary>
	public class UserInfo
	{
	}
}
