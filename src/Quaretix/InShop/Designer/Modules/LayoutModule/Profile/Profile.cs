/*
 * Defines three event-argument types, each carrying a public list of alias, domain or redirection
 * settings alongside a Result flag that starts false until something sets it.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    internal class AliasesEventArgs : EventArgs {
        public List<ListAliases.AliasStatus> List;
        public bool Result = false;
    }

    internal class SettingDomainEventArgs : EventArgs
    {
        public List<SettingDomain> List;
        public bool Result = false;
    }
    internal class AliasRedirectionEventArgs : EventArgs
    {
        public List<Aliases.AliasRedirectionSetting> List;
        public bool Result = false;
    }
}
