/*
 * Removes the picture files of a Product in the same way LevelFileRemover does for a Level. The
 * inherited loop runs only for Product owners, and CanRemoveFile skips a picture or thumbnail
 * whose ID the Product reports as ambiguous. RemovePicture deletes a single file by ID after an
 * ambiguity check and ignores any failure.
 */
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.FileRemoving;
using static Quaretix.InShop.BusinessLayer.BusinessCore;

namespace Quaretix.InShop.Designer.FilesRemoving {

	using Quaretix.InShop.Designer.SQLFS;

	///<summary>
	///Class ProductFileRemover deletes all files associated
	/// with the Product object.
	///</summary>
	internal class ProductFileRemover : ISObjectBaseFileRemover, IProductPictureRemover {

		#region Constructors and initialization

		public ProductFileRemover( DBEngine dbEngine) : base( dbEngine) {
		}

		#endregion

		#region Methods

		/// <summary>
		/// Only this one-argument overload checks for a Product. The two-argument RemoveFiles is
		/// inherited unchanged and accepts any ISObjectBase.
		/// </summary>
		public override bool RemoveFiles( BaseBusinessObject owner) {
			return (owner is Product) ? base.RemoveFiles( owner) : false;
		}

		protected override bool CanRemoveFile( BaseBusinessObject owner, PictureInfo pInfo) {
			bool res = true;

			// Only PICTURES and THUMBS entries are checked, case-insensitively, and any other
			// property is removed. The Product's IDPicture or IDThumbnail is tested for ambiguity,
			// and the file is removed only when that ID is not ambiguous.
			if ( pInfo.Property.ToUpper() == "PICTURES" || pInfo.Property.ToUpper() == "THUMBS")
				if ( (owner as Product) != null)
					res = ( pInfo.Property.ToUpper() == "PICTURES") ? !( owner as Product).IsAmbiguousPictureID( ( owner as Product).IDPicture) : !( owner as Product).IsAmbiguousThumbnailID( ( owner as Product).IDThumbnail);

			return res;
		}

		private EnumProductPicture? GetProductPictureType( PictureInfo pInfo) {
			if ( pInfo.Property.ToUpper() == "PICTURES")
				return EnumProductPicture.PICTURE;
			else if ( pInfo.Property.ToUpper() == "THUMBS")
				return EnumProductPicture.THUMBNAIL;

			return null;
		}

		/// <summary>
		/// Only PICTUREID and THUMBNAILID can return true. PICTURE, THUMBNAIL or any other value
		/// leaves res false, so RemovePicture deletes nothing.
		/// </summary>
		private bool CanRemoveFile( Product product, string fileID, EnumProductPicture type) {
			bool res = false;

			switch ( type) {
				case EnumProductPicture.PICTUREID:
					res = !product.IsAmbiguousPictureID( fileID);
					break;

				case EnumProductPicture.THUMBNAILID:
					res = !product.IsAmbiguousThumbnailID( fileID);
					break;
			}

			return res;
		}

		#endregion

		#region IProductPictureRemover Members

		public void RemovePicture( Product product, string fileID, EnumProductPicture type) {
			// A null or empty fileID returns without touching the store.
			if( string.IsNullOrEmpty( fileID)) return;

			if( CanRemoveFile( product, fileID, type)) {
				// Failures are swallowed, including a fileID that does not parse as a Guid, so the
				// method gives no sign of whether deletion happened.
				try {
					SQLFileSystem sqlFileSystem = new SQLFileSystem( _dbEngine);
					sqlFileSystem.DeleteFileImmediately( new System.Guid( fileID));
				} catch ( System.Exception) {
				}
			}
		}

		#endregion
	}
}
