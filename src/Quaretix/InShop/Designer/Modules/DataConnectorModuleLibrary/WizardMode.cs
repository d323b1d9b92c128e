using System;

namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// Rezim prace Wizardu - import, export, convert nebo obeje
    /// </summary>
    public enum WizardMode
    {
        /// <summary>
        /// Covers import and export together.
        /// </summary>
        Both,
        Import,
        Export,
        Convert
    }
}
