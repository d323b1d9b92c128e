using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.FileRemoving;
using System.Collections.Generic;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.Designer.UrlReferences;

namespace Quaretix.InShop.Designer.FilesRemoving {

	///<summary>
	///Class URLReferenceFileRemover deletes all SQLServer files associated
	/// with the URLReference object.
	///</summary>
	internal class URLReferenceFileRemover : IURLReferenceFileRemover {

		private DBEngine _dbEngine;

		/// <summary>
		/// Initializes a new instance of the <see cref="URLReferenceFileRemover"/> class.
		/// </summary>
		/// <param name="dbEngine">The db engine.</param>
		public URLReferenceFileRemover( DBEngine dbEngine) {
			_dbEngine = dbEngine;
		}

		/// <summary>
		/// Removes the files assigned to the object when deleting from database
		/// </summary>
		/// <param name="owner">The owner.</param>
		public bool RemoveFiles( BaseBusinessObject owner) {
			return RemoveFiles( owner, string.Empty);
		}

		/// <summary>
		/// Removes the files assigned to the object when unassigning from object
		/// </summary>
		/// <param name="owner">The owner of files and the reason</param>
		public bool RemoveFiles( BaseBusinessObject owner, string Reason) {
			// Only references whose ReferenceType is SQLFILE own stored files; every other owner
			// or type returns false without deleting anything.
			if( owner is URLReference) {
				URLReference reference = owner as URLReference;
				URLReference.EnumUrlReferenceType type = ( URLReference.EnumUrlReferenceType)reference.ReferenceType;
				if( type == URLReference.EnumUrlReferenceType.SQLFILE) {
					return DeleteAllFiles( reference);
				}
			}

			return false;
		}

		/// <summary>
		/// Deletes all files.
		/// </summary>
		/// <param name="reference">The reference.</param>
		private bool DeleteAllFiles( URLReference reference) {

			// GUIDs are gathered in full before any delete starts. A GUID string that does not
			// parse makes new Guid throw and stops the remaining deletes.
			List<string> fileguids = getSQLFileGuids( reference);

			SQLFileSystem sqlFileSystem = new SQLFileSystem( _dbEngine);
			foreach ( string fileguid in fileguids) {
				sqlFileSystem.DeleteFileImmediately( new System.Guid( fileguid));
			}

			return true;
		}

		/// <summary>
		/// Gets the SQL file guids.
		/// </summary>
		/// <param name="reference">The reference.</param>
		/// <returns>List of SQL Server file id guids</returns>
		private List<string> getSQLFileGuids( URLReference reference) {
			List<string> result = new List<string>();
			string[] fnarray = null;
			string av;

			// A language-independent reference lists its files as a semicolon-separated FileList,
			// e.g. "a.jpg;b.pdf" gives two names; with no FileList the URLAddress alone is looked
			// up.
			if(reference.LangInDependent) {
				if( !string.IsNullOrEmpty(reference.FileList))
					fnarray = reference.FileList.Split(';');
				else
					fnarray = new string[]{reference.URLAddress};

				foreach(string fn in fnarray) {
					av = readGuid( SQLLevels.LangNoneIdentityLink, UrlReferenceControl.CreateItemIndentityForLangInDep( reference, fn));
					// Names that resolve to no GUID are skipped rather than failing the whole
					// removal.
					if( !string.IsNullOrEmpty(av)) result.Add(av);
				}
			} else
				foreach ( URLReferenceLangAttrs urla in reference.URLReferenceLangAttrs) {
					if( !string.IsNullOrEmpty(urla.FileList)) {
						fnarray = urla.FileList.Split(';');
						foreach(string fn in fnarray) {
							av = readGuid( SQLLevels.LangDepIdentityLink, UrlReferenceControl.CreateItemIndentityForLang( reference, urla.Language, fn));
							if( !string.IsNullOrEmpty(av)) result.Add(av);
						}
					}
				}

			return result;
		}

		/// <summary>
		/// Guid of the SQL file stored under the identity of one file of a page, or null.
		/// </summary>
		private string readGuid( SQLLevels level, int identity) {
			SQLFileSystem sqlFileSystem = new SQLFileSystem( _dbEngine);
			sqlFileSystem.LoadFilesFromLevel( level, identity);
			return sqlFileSystem.Files.Count > 0 ? sqlFileSystem.Files[0].ID.ToString() : null;
		}

		/// <summary>
		/// Method removes the specified file from the store
		/// </summary>
		public bool RemoveFile( URLReference reference, string fileName) {
			// Always returns false and deletes nothing.
			bool bres = false;
			URLReference.EnumUrlReferenceType type = ( URLReference.EnumUrlReferenceType)reference.ReferenceType;

			return bres;
		}
	}
}
