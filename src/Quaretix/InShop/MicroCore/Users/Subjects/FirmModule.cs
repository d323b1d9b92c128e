using System.Data.SqlClient;
using Quaretix.InShop.MicroCore.Users;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.BusinessLayer;
using MappedColumn = Quaretix.InShop.BusinessLayer.BusinessConfig.MappedColumn;
using Quaretix.InShop.DatabaseLayer;


namespace Quaretix.InShop.MicroCore.Users.Subjects
{
	/// <summary>
	/// Implements firm "CRUD" methods.
	/// This class must not be directed by the GUI programmer.
	/// </summary>
	public class FirmModule : ISObjectModule
	{
		/// <summary>
		/// As the base module contains computationaly common methods
		/// Because of it MM module is a parameter of constructor
		/// </summary>
		/// <param name="inXMasterModule">
		/// Builder module which provided access to all other "computationaly common modules.
		/// </param>
        public FirmModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
		{ }

	}
}
