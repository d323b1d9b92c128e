/*
 * Removes the picture files of a Level. RemoveFiles runs the inherited ISObjectBase loop only for
 * Level owners, and the overridden CanRemoveFile keeps a picture or thumbnail whose ID the Level
 * reports as ambiguous. RemovePicture deletes one file by ID after its own ambiguity check and
 * ignores any failure.
 */
using System;

namespace Quaretix.InShop.Designer.FilesRemoving {
	using Quaretix.InShop.DatabaseLayer;
	using Quaretix.InShop.BusinessLayer;
	using Quaretix.InShop.BusinessLayer.FileRemoving;
	using static Quaretix.InShop.BusinessLayer.BusinessCore;
	using Quaretix.InShop.Designer.SQLFS;

	///<summary>
	///Class LevelFileRemover deletes all files associated
	/// with the Level object.
	///</summary>
	internal class LevelFileRemover : ISObjectBaseFileRemover, ILevelPictureRemover {

		#region Constructors and initialization

		public LevelFileRemover( DBEngine dbEngine) : base( dbEngine) {
		}

		#endregion

		#region Methods

		public override bool RemoveFiles( BaseBusinessObject owner) {
			return RemoveFiles( owner, string.Empty);
		}

		/// <summary>
		/// Owners that are not Level return false without touching the store, even when they are
		/// other ISObjectBase types.
		/// </summary>
		public override bool RemoveFiles( BaseBusinessObject owner, string Reason) {
			return (owner is Level) ? base.RemoveFiles( owner, Reason) : false;
		}

		protected override bool CanRemoveFile( BaseBusinessObject owner, PictureInfo pInfo) {
			bool res = true;

			// Only properties named PICTURES or THUMBS are checked, compared case-insensitively
			// through ToUpper, and any other property is removed. For PICTURES the Level's
			// IDPicture goes to IsAmbiguousPictureID, and for THUMBS its IDThumbnail goes to
			// IsAmbiguousThumbnailID. The file is removed only when that ID is not ambiguous.
			if ( pInfo.Property.ToUpper() == "PICTURES" || pInfo.Property.ToUpper() == "THUMBS")
				if ( (owner as Level) != null)
					res = ( pInfo.Property.ToUpper() == "PICTURES") ? !( owner as Level).IsAmbiguousPictureID( ( owner as Level).IDPicture) : !( owner as Level).IsAmbiguousThumbnailID( ( owner as Level).IDThumbnail);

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
		/// Only PICTUREID and THUMBNAILID are handled. Any other value, such as PICTURE or
		/// THUMBNAIL, falls through the switch and leaves res false, so nothing is deleted.
		/// </summary>
		private bool CanRemoveFile( Level level, string fileID, EnumProductPicture type) {
			bool res = false;

			switch ( type) {
				case EnumProductPicture.PICTUREID:
					res = !level.IsAmbiguousPictureID( fileID);
					break;

				case EnumProductPicture.THUMBNAILID:
					res = !level.IsAmbiguousThumbnailID( fileID);
					break;
			}

			return res;
		}
		#endregion

		#region ILevelPictureRemover Members

		public void RemovePicture( Level level, string fileID, EnumProductPicture type) {
			RemovePicture( level, fileID, type, string.Empty);
		}

		/// <summary>
		/// A null or empty fileID returns at once, and Reason is not used.
		/// </summary>
		public void RemovePicture( Level level, string fileID, EnumProductPicture type, string Reason) {
			if( string.IsNullOrEmpty( fileID)) return;

			if( CanRemoveFile( level, fileID, type)) {
				// Any exception is caught and ignored, including a FormatException from a fileID
				// that is not a Guid, so the caller gets no sign of failure.
				try {
					SQLFileSystem sqlFileSystem = new SQLFileSystem( _dbEngine);
					sqlFileSystem.DeleteFileImmediately( new Guid( fileID));
				} catch ( Exception) {
				}
			}
		}
		#endregion
	}
}
