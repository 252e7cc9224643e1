/*
 * Names five hash algorithms, MD5 through SHA512, for callers to pick from.
 */
namespace Zenletia.Support
{
	public enum HASH_ALGORITHM
	{
		MD5,
		SHA1,
		SHA256,
		SHA384,
		SHA512,
	}
}
