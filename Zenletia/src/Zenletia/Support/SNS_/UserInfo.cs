namespace Zenletia.Support.SNS_
{
	/// <summary>
	/// The signed-in SNS user (ISNS.UserInfo); no member is read.
	/// </summary>
	public class UserInfo
	{
	}
}
