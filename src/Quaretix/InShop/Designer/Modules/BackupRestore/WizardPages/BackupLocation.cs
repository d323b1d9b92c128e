/*
 * Plain data holder for one backup location: an integer ID, a display name and a folder, set
 * through the constructor or the properties.
 */
namespace Quaretix.InShop.Designer.Modules.BackupRestore.WizardPages
{
	public class BackupLocation
	{
		int id;
		string locationName;
		string locationFolder;

		/// <summary>
		/// Leaves ID at 0 and both strings null until they are assigned.
		/// </summary>
		public BackupLocation() { }

		public BackupLocation(int id, string locationName, string locationFolder)
		{
			this.id = id;
			this.locationFolder = locationFolder;
			this.locationName = locationName;
		}


		public int ID
		{
			get { return id; }
			set { id = value; }
		}
		public string LocationName
		{
			get { return locationName; }
			set { locationName = value; }
		}
		public string LocationFolder
		{
			get { return locationFolder; }
			set { locationFolder = value; }
		}
	}
}
