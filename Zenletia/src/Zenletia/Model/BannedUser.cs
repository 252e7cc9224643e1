namespace Zenletia.Model
{
    /// <summary>
    /// Ban details of the signed-in user (Result.banUserInfo); no member is read.
    /// </summary>
    public class BannedUser
    {
    }
}
