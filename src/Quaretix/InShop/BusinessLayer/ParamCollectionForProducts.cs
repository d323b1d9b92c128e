namespace Quaretix.InShop.BusinessLayer
{
    using System;
    using System.Data;
    using Quaretix.InShop.BusinessLayer.DynSql;
    using Quaretix.InShop.MicroCore;
    using Quaretix.InShop.MicroCore.Catalogue.Levels;


    // ==========================================================================
    /// <summary>
    /// Implementuje proměnné, funkce a metody 
    /// kolekci hodnot parametrů kartisek produktů.
    /// </summary>
    public class ParamCollectionForProducts :
        PropertyCollection
    {

        #region Constructors

        /// <summary>
        /// Konstruktor, který snažina načítání dat 
        /// bez relace se záznamem akce z paměťové cache, pokud nejsou k dispozici, 
        /// jsou načteny z databáze.
        /// </summary>
        /// <param name="inpBussinessCore">Referrence na Kernel objekt</param>
        /// <param name="Name">Název kolekce
        /// Proměnná slouží při tvorbe dynamického cache klíče, kde kolekce s kýmžto
        /// názvem jsou navzájem schovávány in-memore.</param>
        public ParamCollectionForProducts(BusinessCore inpBussinessCore,
                                          String Name)
            : base(inpBussinessCore, Name)
        { }

        #endregion
    }
}
