/*
 * Deletes from the SQL file store the picture files that an ISObjectBase lists through
 * GetPictureInfos. RemoveFiles checks the owner type and skips empty IDs. For each remaining
 * picture it asks the overridable CanRemoveFile and then calls RemoveFile, so subclasses can veto
 * or change single deletions.
 */
using System;
namespace Quaretix.InShop.Designer.FilesRemoving {
	using Quaretix.InShop.DatabaseLayer;
	using Quaretix.InShop.BusinessLayer;
	using Quaretix.InShop.BusinessLayer.FileRemoving;
	using Quaretix.InShop.Modules;
	using Quaretix.InShop.Designer.SQLFS;

	///<summary>
	///Class ISObjectBaseFileRemover deletes all files associated
	/// with the ISObjectBase object.
	///</summary>
	internal class ISObjectBaseFileRemover : IFileRemover {

		#region Members declaration
		/// <summary>
		/// Subclasses read this field to build their own SQLFileSystem for single-picture
		/// deletions.
		/// </summary>
		protected DBEngine _dbEngine;
		#endregion

		#region Constructors and initialization
		public ISObjectBaseFileRemover( DBEngine dbEngine) {
			_dbEngine = dbEngine;
		}

		#endregion

		#region Methods

		public virtual bool RemoveFiles( BaseBusinessObject owner) {
			return RemoveFiles( owner, string.Empty);
		}

		/// <summary>
		/// Returns false when owner is not an ISObjectBase or has no pictures. Otherwise it returns
		/// true, even if every picture was skipped. Reason is not used here.
		/// </summary>
		public virtual bool RemoveFiles( BaseBusinessObject owner, string Reason) {
			if( !( owner is ISObjectBase))
				return false;

			ISObjectBase _owner = owner as ISObjectBase;

			PictureInfo []piarray = _owner.GetPictureInfos();
			if( piarray == null || !( piarray.Length > 0))
				return false;

			SQLFileSystem sqlFileSystem = new SQLFileSystem( _dbEngine);

			// Entries with a null or empty PictureID are skipped. Any other PictureID must parse
			// as a Guid in RemoveFile, or the Guid constructor throws and the loop stops part way.
			foreach ( PictureInfo pi in piarray) if(!string.IsNullOrEmpty(pi.PictureID)){ 
				if (CanRemoveFile(owner, pi)) RemoveFile(sqlFileSystem, pi);
			}

			return true;
		}

		/// <summary>
		/// Remove files
		/// </summary>
		protected virtual void RemoveFile( SQLFileSystem sqlFileSystem, PictureInfo pInfo) {
			sqlFileSystem.DeleteFileImmediately( new Guid( pInfo.PictureID));
		}

		/// <summary>
		/// Determine if the file described by pInfo can be removed from the specified owner
		/// </summary>
		protected virtual bool CanRemoveFile( BaseBusinessObject owner, PictureInfo pInfo) {
			// The base rule allows every deletion, and LevelFileRemover and ProductFileRemover
			// narrow it.
			return true;
		}

		#endregion
	}
}
