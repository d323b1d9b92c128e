/*
 * Returns the file remover for a business object type, creating each one on first request and
 * reusing it afterwards. Every remover shares the DBEngine passed to the constructor.
 */
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.FilesRemoving {

	using Quaretix.InShop.BusinessLayer.FileRemoving;

	/// <summary>
	/// Summary description for ManagerFileRemover.
	/// </summary>
	public class ManagerFileRemover : IGetFileRemover {
		private IFileRemover _productRemover;
		private IFileRemover _levelRemover;
		private IFileRemover _isRemover;
		private IFileRemover _urlFileRemover;
		private DBEngine _dbEngine;

		/// <summary>
		/// Constructor
		/// </summary>
		public ManagerFileRemover( DBEngine dbEngine) {
			_dbEngine = dbEngine;
		}

		#region IGetFileRemover Members

		/// <summary>
		/// Method creates and returns appropriate remover for the type
		/// </summary>
		public IFileRemover GetFileRemover( System.Type type) {
			// Product, Level and URLReference are matched by exact type, so their subclasses never
			// get these removers. Product and Level are tested before the ISObjectBase branch, so
			// they receive their own removers.
			if( type == typeof( Product)) {
				if( _productRemover == null) _productRemover = new ProductFileRemover( _dbEngine);
				return _productRemover;
			} else if( type == typeof( Level)) {
				if( _levelRemover == null) _levelRemover = new LevelFileRemover( _dbEngine);
				return _levelRemover;
			} else if( type == typeof( ISObjectBase) || type.IsSubclassOf( typeof( ISObjectBase))) {
				if( _isRemover == null) _isRemover = new ISObjectBaseFileRemover( _dbEngine);
				return _isRemover;
			} else if( type == typeof( URLReference)) {
				if( _urlFileRemover == null) _urlFileRemover = new URLReferenceFileRemover( _dbEngine);
				return _urlFileRemover;
			}

			// Unknown types get null, so callers must check the result before using it.
			return null;
		}
		#endregion
	}
}
