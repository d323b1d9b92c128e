/*
 * A PropertyValueCollection for string values that turns on combined property keys, and caps how
 * many properties may be combined. When the parent object is a Property, it rewrites the first
 * part of such a key so that the key also lists that property's ID. The owner constructor sorts
 * both the view and the dynamic SQL by the same configured constraint. The other two constructors
 * add no ordering.
 */
namespace Quaretix.InShop.BusinessLayer
{
	using System;
	using System.Collections.Generic;
	using Quaretix.InShop.BusinessLayer.DynSql;
	using Quaretix.InShop.MicroCore;
	
	// ==========================================================================
	public class PropertyStringValueCollection :
	PropertyValueCollection
	{
		#region Constructors
		
		public PropertyStringValueCollection(BusinessCore inpBussinessCore,
                                             String Name)
			: base(inpBussinessCore, Name)
		{}
		
		public PropertyStringValueCollection(BusinessCore inpBussinessCore,
                                             String Name, BaseBusinessObject Owner)
			: base(inpBussinessCore, Name, Owner)
		{
			#region Nastavení filtru a řazení v pohledu
			// The view and the dynamic SQL each get their own Ordering instance built from the
			// same constraint, so the loaded rows and the filtered view follow one sort order.
			Ordering orderingView = new Ordering(_BusinessCore.Config.GetConstraint("PropertyTextValue"));
			ViewFilter.Ordering.Add(orderingView);
			#endregion

			Ordering order = new Ordering(_BusinessCore.Config.GetConstraint("PropertyTextValue"));
			DynamicSql.Ordering.Add(order);
		}

        public PropertyStringValueCollection(BasicCollection ParentCollection) : base(ParentCollection){ }
        #endregion

        protected override bool IsCombinedPropertyKeySupported()
        {
            return true;
        }

		protected override bool getCanUseCombinedPropertyKey ()
		{
            // Adds a cap to the base rule: a combined key stays usable only while
            // CombinedPropertyCount is below getMaxCombinedPropertiesCounted().
            return base.getCanUseCombinedPropertyKey() && CombinedPropertyCount < getMaxCombinedPropertiesCounted();
		}

        public override bool IsCombinedPropertyKeyQueryEnabled
        {
            get
            {
                return base.IsCombinedPropertyKeyQueryEnabled;
            }
        }
        protected override bool IsFirstPartOfCombinedPropertyKeyConditionNeeded()
        {
            return true;
        }
        
        protected override string getFirstPartOfCombinedPropertyKey(string combinedKey)
        {
            string combinedPropertyKey = base.getFirstPartOfCombinedPropertyKey(combinedKey);

            // Without a Property parent there is no ID to merge, so the base key is returned
            // unchanged.
            if (ParentObject == null || !(ParentObject is Property))
                return combinedPropertyKey;

            int IDProperty = ParentObject.PrimaryKey;
            
            // The base key ends in a colon. The colon is stripped before the comma split and
            // appended again after the join.
            if (combinedPropertyKey.EndsWith(":"))
                combinedPropertyKey = combinedPropertyKey.Substring(0, combinedPropertyKey.Length-1);

            string[] propertyKeys = combinedPropertyKey.Split(new char[] { ',' });
            List<string> propertyListWithIDProperty = new List<string>();
            bool idPropertyInserted = false;
            // Each part must parse as an int, or int.Parse throws. With parent ID 5: "3,7:" gives
            // "3,5,7:" because 5 goes before the first greater part. "3,5:" stays "3,5:" because
            // the ID is already present. "1,2:" gives "1,2,5:" because the ID is appended. Sorted
            // input therefore stays sorted.
            for (int index = 0; index < propertyKeys.Length; index++)
            {
                int currentIDProperty = int.Parse(propertyKeys[index]);
                // The ID is inserted once, before the first greater part, unless the key already
                // contains it.
                if (currentIDProperty == IDProperty)
                    idPropertyInserted = true;
                if (!idPropertyInserted && currentIDProperty > IDProperty)
                {
                    propertyListWithIDProperty.Add(IDProperty.ToString());
                    idPropertyInserted = true;
                }
                propertyListWithIDProperty.Add(propertyKeys[index]);
            }
            if (!idPropertyInserted)
            {//ID property vloženo ještě nebylo - přidát na konec
                propertyListWithIDProperty.Add(IDProperty.ToString());
            }
            string joinedPropertyListWithID = string.Join(",", propertyListWithIDProperty.ToArray());

            joinedPropertyListWithID += ":";
            return joinedPropertyListWithID;
        }
    }
}
