/*
 * Lists the password hashing methods by fixed numeric values: MD5, PBKDF2 and bcrypt.
 */
namespace Quaretix.InShop.BusinessLayer.Encryption
{
	internal enum EnumHashPasswordMethod
	{
		MD5 = 0,
		PBKDF2 = 1,
		BCRYPT = 2
	}
}
