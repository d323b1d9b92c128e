using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.UserFilters
{
    /// <summary>
    /// Opens the filter editor for a module's filter and stores what the user confirmed.
    /// </summary>
    public static class FilterEditHelper
    {
        /// <summary>
        /// Edits the filter in place; true when the user confirmed and the filter was saved.
        /// </summary>
        public static bool EditFilter(DesignerInfrastructure infrastructure, Guid moduleID, Filter filter)
        {
            FilterManager fm = getFilterManager(infrastructure);
            Filter edited = new Filter();
            filter.CopyTo(edited);
            edited.IsFast = filter.IsFast;
            using (FilterEditForm form = new FilterEditForm(infrastructure, fm.GetConstraints(moduleID), edited, false))
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
            }
            edited.CopyTo(filter);
            filter.IsFast = edited.IsFast;
            fm.SaveFilter(filter);
            return true;
        }

        /// <summary>
        /// Lets the user make a new filter of the module, named by the index (see
        /// FilterManager.GetIndexOfNewFilter), and saves it; null when cancelled.
        /// </summary>
        public static Filter CreateFilter(DesignerInfrastructure infrastructure, Guid moduleID, int index)
        {
            bool activateFilter;
            return createFilter(infrastructure, moduleID, index, false, out activateFilter);
        }

        /// <summary>
        /// As CreateFilter(infrastructure, moduleID, index); with allowFastFilter the user may make it
        /// a fast filter and have it switched on at once (activateFilter).
        /// </summary>
        public static Filter CreateFilter(DesignerInfrastructure infrastructure, Guid moduleID, int index, bool allowFastFilter, out bool activateFilter)
        {
            return createFilter(infrastructure, moduleID, index, allowFastFilter, out activateFilter);
        }

        private static Filter createFilter(DesignerInfrastructure infrastructure, Guid moduleID, int index, bool allowFastFilter, out bool activateFilter)
        {
            activateFilter = false;
            FilterManager fm = getFilterManager(infrastructure);
            Filter filter = new Filter();
            filter.ModuleID = moduleID;
            filter.Name = FilterManager.NewFilterName(infrastructure, index);
            filter.Levels.Add(new FilterLevel());
            using (FilterEditForm form = new FilterEditForm(infrastructure, fm.GetConstraints(moduleID), filter, allowFastFilter))
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return null;
                activateFilter = form.ActivateFilter;
            }
            fm.SaveFilter(filter);
            return filter;
        }

        private static FilterManager getFilterManager(DesignerInfrastructure infrastructure)
        {
            FilterManager fm = infrastructure.GetObjectFromHashtable(DesignerInfrastructure.ObjectIdentifier.FilterManager) as FilterManager;
            if (fm == null)
            {
                fm = new FilterManager(infrastructure);
                infrastructure.SetObjectToHashtable(DesignerInfrastructure.ObjectIdentifier.FilterManager, fm);
            }
            return fm;
        }
    }
}
