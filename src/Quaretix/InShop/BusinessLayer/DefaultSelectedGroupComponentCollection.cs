/*
 * Specializes the selected-component collection for default group components: its query only gains
 * the configured RowNumber field, and its indexer returns items typed as SelectedComponent.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    public class DefaultSelectedGroupComponentCollection :SelectedComponentCollection
    {
        public DefaultSelectedGroupComponentCollection(BusinessCore inpBussinessCore, string Name) : base (inpBussinessCore,Name)
		{
			
		}
		public DefaultSelectedGroupComponentCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base (inpBussinessCore,Name,Owner)
		{
			
		}

        public DefaultSelectedGroupComponentCollection(BasicCollection ParentCollection) : base(ParentCollection)
		{
		}

        protected override void AddBasicConditions()
        {
            // Only a selected field is added here; no filter conditions are set, and the base
            // version of this method is not called.
            _DynamicSql.SelectedFields.Add(_BusinessCore.Config.GetConstraint("RowNumber"));
        }

        /// <summary>
        /// Hides the base indexer; the cast throws InvalidCastException if an item is not a
        /// SelectedComponent.
        /// </summary>
        public new SelectedComponent this[int Index]
		{
			get
			{
				return (SelectedComponent)GetObject(Index);
			}
		}
    }
}
