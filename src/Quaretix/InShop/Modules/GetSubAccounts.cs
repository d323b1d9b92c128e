/*
 * Declares a collection tag with one setting, ParentAccountID, and overrides CollectionItem and
 * CollectionAction of its InShopBaseCollectionTagProvider base. The item name comes from
 * typeof(GetSubAccount).Name, so it is GetSubAccount and follows any renaming of that class. The
 * action name is the fixed string DoGetSubAccounts.
 */
using System;
using System.ComponentModel;
using System.Web.UI;

namespace Quaretix.InShop.Modules{
	/// <summary>
	/// Zobrazuje seznam podrizenych uctu.
	/// </summary>
	[ToolboxData("<{0}:GetSubAccounts runat=server></{0}:GetSubAccounts>")]
    public class GetSubAccounts : InShopBaseCollectionTagProvider
    {
        #region AtributyProInicializaciVlastnosti

        /// <summary>
        /// Stays 0 unless ParentAccountID is set.
        /// </summary>
        private int _parentAccountID = 0;

        #endregion //AtributyProInicializaciVlastnosti

        #region Vlastnosti

        /// <summary>
        /// RW - ID nadradeneho uzivatele
        /// </summary>
        [ParsingType(ParseType.String)]
        [Bindable(true)]
        [Category("Appearance")]
        public int ParentAccountID
        {
            get { return _parentAccountID; }
            set { _parentAccountID = value; }
        }

        #endregion //Vlastnosti

        #region Metody

        #region Interface - InShopBaseCollectionTagProvider

        /// <summary>
        /// Nazev prvku v kolekci.
        /// </summary>
        public override string CollectionItem
        {
            get { return typeof(GetSubAccount).Name; }
        }

        /// <summary>
        /// Nazev akce kolekce.
        /// </summary>
        public override string CollectionAction
        {
            get { return "DoGetSubAccounts"; }
        }

        #endregion //Interface - InShopBaseCollectionTagProvider

        #endregion //Metody
    }
}
