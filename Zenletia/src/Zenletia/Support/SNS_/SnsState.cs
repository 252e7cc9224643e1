/*
 * Login progress of the SNS session, read through ISNS.SnsState: none, logging in, then logged in.
 */
namespace Zenletia.Support.SNS_
{
	public enum SnsState
	{
		None = 0,
		Logining = 1,
		Logined = 2,
	}
}
