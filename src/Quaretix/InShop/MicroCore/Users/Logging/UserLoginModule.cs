using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore.Bases;

namespace Quaretix.InShop.MicroCore.Users.Logging
{
    /// <summary>
    /// Holds only the constructor that passes the core module to BaseModule.
    /// </summary>
    public class UserLoginModule : BaseModule
    {
        /// <summary>
        /// As the base module contains computationaly common methods
        /// Because of it MM module is a parameter of constructor
        /// </summary>
        /// <param name="inXMasterModule">
        /// Builder module which provided access to all other "computationaly common modules.
        /// </param>
        public UserLoginModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
        {
        }
        
    }
}
