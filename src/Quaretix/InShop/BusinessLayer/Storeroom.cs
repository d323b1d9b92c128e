/*
 * Storeroom business object that exposes two read-only integer identifiers and keeps private slots
 * for a related object, ordered product bases and products. None of its members hold logic: each
 * getter returns its backing field and each private setter stores the value as given.
 */
namespace Quaretix.InShop.BusinessLayer
{
    using Quaretix.InShop.MicroCore;

    /// <summary>
    /// Data object Storeroom.
    /// </summary>
    public class Storeroom : ISObjectBase
    {
        private int _IDStoreroom;
        /// <summary>
        /// There is no public setter, so the value comes only from code that writes _IDStoreroom
        /// directly.
        /// </summary>
        public int IDStoreroom
        {
            get
            {
                return this._IDStoreroom;
            }
        }

        private int _IDISObject;
        public int IDISObject
        {
            get
            {
                return this._IDISObject;
            }
        }


        /// <summary>
        /// Reference-type fields start null, so each related property returns null until something
        /// assigns it.
        /// </summary>
        private ISObjectBase _related_ISObject;
        /// <summary>
        /// A related property
        /// </summary>
        private ISObjectBase related_ISObject
        {
            get
            {
                return this._related_ISObject;
            }
            set
            {
                this._related_ISObject = value;
            }
        }

        private OrderedProductBaseCollection _related_OrderedProductBases;
        /// <summary>
        /// A related property
        /// </summary>
        private OrderedProductBaseCollection related_OrderedProductBases
        {
            get
            {
                return this._related_OrderedProductBases;
            }
            set
            {
                this._related_OrderedProductBases = value;
            }
        }

        private ProductCollection _related_Products;
        /// <summary>
        /// A related property
        /// </summary>
        private ProductCollection related_Products
        {
            get
            {
                return this._related_Products;
            }
            set
            {
                this._related_Products = value;
            }
        }
    }

}
