/*
 * Tag provider that carries only an image identifier, kept in a private field and returned
 * unchanged.
 */
namespace Quaretix.InShop.Modules
{
	public class GetImageUrl : InShopBaseTagProvider
	{
		string _imageIdentifier;
        /// <summary>
        /// Image identifier.
        /// </summary>        
        public string ImageIdentifier { get => _imageIdentifier; set => _imageIdentifier = value; }
	}
}
