/*
 * Counters and a result container for grouping runs. GroupingCounts holds the totals and
 * EditedGroupingCounts adds counters for changes made. AutoGroupingResult pairs a success flag and
 * a reason with both kinds of counts, and AppendResult folds one rule's result into a running
 * total.
 */
namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
    public class GroupingCounts
    {
        /// <summary>
        /// přidá data zdrojového objektu do aktuálního, pro všechny pole pricte hodnotu, je-li načtena
        /// </summary>
        /// <param name="source"></param>
        internal virtual void Append(GroupingCounts source)
        {
            // A null source is ignored; otherwise each of the seven base counters is added.
            if (source == null) return;
            GroupingsCount += source.GroupingsCount;
            MainCoupledCount += source.MainCoupledCount;
            CoupledProductCount += source.CoupledProductCount;
            RefinementsCount += source.RefinementsCount;
            CreatedMainProducts += source.CreatedMainProducts;
            HiddenItemsCount += source.HiddenItemsCount;
            SaleForbiddenProductCount += source.SaleForbiddenProductCount;
        }

        public int GroupingsCount = 0;
        public int MainCoupledCount = 0;
        public int CoupledProductCount = 0;
        public int RefinementsCount = 0;
        public int CreatedMainProducts = 0;
        public int HiddenItemsCount = 0;
        public int SaleForbiddenProductCount = 0;
    }

    public class EditedGroupingCounts : GroupingCounts
    {
        public int NewCoupledProducts = 0;
        public int DeletedCoupledProducts = 0;
        public int DeletedProductGroupingMembers = 0;
        public int DeletedProductGroupings = 0;
        public int ResetedMissplacedAGHidden = 0;
        public int UnhiddenUnCoupledProducts = 0;
        public int NewHiddenItemsCount = 0;
        public int NewMarkedItemsCount = 0;
        public int StateUpdatedMainProducts = 0;
        public int NewPropertyTextValues = 0;
        public int NewPropertiesCount = 0;
        public int DeletedProductPropertyRefinements = 0;
        public int NewMainProducts = 0, DeletedMainProducts = 0;

        internal override void Append(GroupingCounts source)
        {
            // The base counters are always added. The extra counters are added only when source is
            // also an EditedGroupingCounts, and then only the eight listed below.
            base.Append(source);
            if (source != null && source is EditedGroupingCounts)
            {
                EditedGroupingCounts editedSource = source as EditedGroupingCounts;
                NewCoupledProducts += editedSource.NewCoupledProducts;
                DeletedCoupledProducts += editedSource.DeletedCoupledProducts;
                NewHiddenItemsCount += editedSource.NewHiddenItemsCount;
                UnhiddenUnCoupledProducts += editedSource.UnhiddenUnCoupledProducts;
                StateUpdatedMainProducts += editedSource.StateUpdatedMainProducts;
                NewPropertyTextValues += editedSource.NewPropertyTextValues;
                NewPropertiesCount += editedSource.NewPropertiesCount;
                DeletedProductPropertyRefinements += editedSource.DeletedProductPropertyRefinements;
            }

        }
    }

    public class AutoGroupingResult
    {
        /// <summary>
        /// Defaults to false. AppendResult can only clear this flag, never set it, so the owner
        /// must set true before merging rule results.
        /// </summary>
        public bool Result;
        public string Reason = string.Empty;
        public string LastAction = string.Empty;
        public GroupingCounts TotalCounts = new GroupingCounts();
        public EditedGroupingCounts AffectedCounts = new EditedGroupingCounts();

        internal void AppendResult(AutoGroupingResult ruleResult)
        {
            // Each failed rule clears Result and adds its reason, joined with ";". For example,
            // reasons "A" and then "B" give "A;B".
            if (!ruleResult.Result)
            {
                Result = false;
                if (!string.IsNullOrEmpty(Reason))
                    Reason += ";";
                Reason += ruleResult.Reason;
            }
            // TotalCounts is guarded against null. AffectedCounts needs no guard, because Append
            // ignores a null source.
            if (ruleResult.TotalCounts != null) TotalCounts.Append(ruleResult.TotalCounts);
            AffectedCounts.Append(ruleResult.AffectedCounts);
        }
    }
}
