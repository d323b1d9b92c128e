/*
 * Contract for a provider that encrypts and decrypts single property values of business objects.
 * Each operation has an overload with an explicit password and one without. The provider is
 * initialised with the core and a shop manager and is told about account registration and password
 * changes.
 */
namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Message interface for InShop crypto provider
	/// </summary>
	public interface IInShopCryptoProvider
	{
		void Initialize(BusinessCore core, object shopManager);
		void RegisterAccount(Account account);
		object EncryptProperty(BaseBusinessObject owner, string property, object value, string password);
		object DecryptProperty(BaseBusinessObject owner, string property, object value, string password);
		object EncryptProperty(BaseBusinessObject owner, string property, object value);
		object DecryptProperty(BaseBusinessObject owner, string property, object value);
		void PasswordChanged(Account account);
		/// <summary>
		/// Lets callers ask, per owner and property name, whether a value must pass through
		/// EncryptProperty.
		/// </summary>
		bool NeedEncryption(BaseBusinessObject owner, string property);
		bool getIsEncrypted(object value);
	}
}
