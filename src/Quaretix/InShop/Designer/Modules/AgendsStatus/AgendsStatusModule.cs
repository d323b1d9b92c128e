using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.AgendsStatus
{
    /// <summary>
    /// Keeps the agendas' synchronisation states (DesignerInfrastructure.AgendsStatus) that the
    /// codebooks compare with their own (called by GUID with "CheckAgendsStatus"); it has no tree
    /// item or panel of its own.
    /// </summary>
    public class AgendsStatusModule : MethodsOnlyModule
    {
        public override Guid ModuleUniqueID { get { return new Guid("{BD1E444F-3E8F-4637-88DF-8ACCA26E8AAA}"); } }
        public override string ModuleName { get { return "AgendsStatus"; } }

        protected override ModuleMethodInvoker CreateMethodInvoker()
        {
            return new MethodInvoker();
        }
    }

    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// Notes the time of the check and tells the agendas that have an instance
        /// (AgendsStatusUpdated). The shop reports no agenda states through any call the Designer
        /// has, so the states held stay as they are; with none held the agendas are not told, as
        /// they would ask again at once.
        /// </summary>
        public void CheckAgendsStatus()
        {
            AgendStatusCollection states = AgendsStatusModule.Infrastructure.AgendsStatus;
            states.LastUpdated = DateTime.Now;
            if (states.Count > 0)
                AgendsStatusModule.Infrastructure.ModuleManager.Broadcast("AgendsStatusUpdated");
        }
    }
}
