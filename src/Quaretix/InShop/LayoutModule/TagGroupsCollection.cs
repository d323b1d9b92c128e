/*
 * Typed collection of TagGroups with a case-insensitive name lookup and a flag that adds or
 * removes priority ordering on the collection's DynamicSql query.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.LayoutModule
{
    public class TagGroupsCollection : BasicCollection
    {
        private bool _OrderByPriority = false;


        public TagGroupsCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
        {
        }

        public TagGroupsCollection(BasicCollection ParentCollection) : base(ParentCollection)
        {
        }

        /// <summary>
        /// Hides the base indexer and casts the stored object to TagGroups.
        /// </summary>
        public new TagGroups this[int index]
        {
            get
            {
                return (TagGroups)GetObject(index);
            }
        }

        public TagGroups FindTagGroup(string TagGroupID)
        {
            for (int i = 0; i < Count; i++)
            {
                // The first case-insensitive match on Name wins; no match returns null, and
                // TagGroupID must be non-null.
                if (this[i].Name.ToLower() == TagGroupID.ToLower()) return this[i];
            }
            return null;
        }

        /// <summary>
        /// Funkce odebere nebo přidá v závislosti na hodnotě vlastností
        /// </summary>
        public bool OrderByPriority
        {
            //Vrací zda je aktivní znak Priority, je tak získáno pomocí OrderByPriority
            get { return _OrderByPriority; }
            //Funkce odebere nebo přidá klauzuli Ordering v závislosti na hodnotě vlastnosti OrderByPriority
            set
            {
                _OrderByPriority = value;
                if (value)
                {
                    // Enabling replaces every existing ordering with a single one built from the
                    // 'Ordering' constraint in the core's config.
                    DynamicSql.Ordering.Clear();
                    DynamicSql.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint("Ordering")));
                }
                else
                {
                    // Disabling looks for an ordering whose constraint is named 'ordering',
                    // ignoring case. If one is found, the whole Ordering list is cleared;
                    // otherwise the list is left as is.
                    int index = -1;
                    for (int i = 0; i < DynamicSql.Ordering.Count; i++)
                    {
                        if (DynamicSql.Ordering[i].Constraint.Name.ToLower() == "ordering")
                        {
                            index = i;
                            break;
                        }
                    }
                    if (index > -1)
                        DynamicSql.Ordering.Clear();
                         
                }
            }
        }
    }
}
