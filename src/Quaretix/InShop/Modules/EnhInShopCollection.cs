using System;
using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;


namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Rozsiruje kolekciu o dalsie funkcionality
    /// </summary>
    /// <seealso cref="InShopCollection"/>
    public class EnhInshopCollection : InShopCollection, IIsSelectedInColl
    {
        

        #region Konstruktory kolekcie

        public EnhInshopCollection(System.Array collection)
            : base(collection)
        {
        }
        public EnhInshopCollection()
        {
        }

        #endregion

        #region Selektor

        /// <summary>
        /// Selection by index or by value; a null value disables matching by value.
        /// </summary>
        private object _SelectedValue = null;

        /// <summary>
        /// -1 means no row is selected by index.
        /// </summary>
        private int _SelectedIndex = -1;
        /// <summary>
        /// Identifikator vybrateho prvku v kolekcii. Ak je to null, nebude pouzity
        /// </summary>
        public object SelectedValue
        {
            get { return _SelectedValue; }
            set { _SelectedValue = value; }
        }

        #endregion

        #region Virtualne a Overridnute metody

        /// <summary>
        /// Typ prvku v kolekcii. Virtualna metoda. Pokial chceme typ prvku zistit na zaklade obsahu kolekcii, overridneme ju.
        /// </summary>

        public virtual System.Type ItemType
        {
            get
            {
                return typeof(Object);
            }
        }
        
        /// <summary>
        /// Pocet prvkov v kolekcii
        /// </summary>
        public override int Count
        {
            get
            {
                if (List != null)
                    return List.Count;
                else return 0;
            }
        }
        /// <summary>
        /// Vrati prvok v kolekcii
        /// </summary>

        public override Object this[int index]
        {
            get
            {
                if (List != null)
                    return List[index];
                else return null;
            }
        }
        #endregion

        #region IIsSelectedInColl Members

        /// <summary>
        /// Index vybraneho prvku v kolekcii
        /// </summary>

        public int SelectedIndex
        {
            get
            {
                return this._SelectedIndex;
            }
            set
            {
                this._SelectedIndex = value;
            }
        }

        /// <summary>
        /// Potomkovia mozu osetrit, ci je aktualny prvok v kolekcii označený ako vybrany.
        /// </summary>
        
        public virtual bool CurrentRecIsSelected
        {
            get
            {
                if (_SelectedIndex == RecNo)
                    return true;
                else
                    if (_SelectedValue != null && CurrentItem() != null && Object.Equals(_SelectedValue, CurrentItem().GetValue(String.Empty)))
                    return true;
                else
                    return false;
            }
        }

        #endregion

        /// <summary>
        /// Vygenerovanie COMMON XMLka pre plugin a mobilne zariadenia. 
        /// </summary>
        /// <param name="parentNode">Rodic elementu.</param>
        /// <param name="cfgItem"></param>
        internal virtual void ToXml(XmlElement parentNode, Quaretix.InShop.BusinessLayer.DataExchangeConfig.ExchConfigItem cfgItem)
        {
            String itemTag = String.Empty;
            // The element name comes from the first child config item, with VALUE as the default;
            // one element holding the value's ToString() is written per item.
            if (cfgItem != null && cfgItem.ChildItems.Length > 0)
            {
                itemTag = cfgItem.ChildItems[0].Property;
            }
            else
                itemTag = "VALUE";
            
            XmlNode valueNode;
            foreach (Object value in this)
            {
                valueNode = parentNode.OwnerDocument.CreateElement(itemTag);
                valueNode.InnerText = value.ToString();
                parentNode.AppendChild(valueNode);
            }

        }
    }

    /// <summary>
    /// A typed variant. Its selection fields and members hide those of the base class, so the
    /// result depends on the static type used to reach them.
    /// </summary>
    public class EnhInshopCollection<T> : EnhInshopCollection
    {

        #region Konstruktory kolekcie

        public EnhInshopCollection(List<BasicInshopItem<T>> collection)
            : base(collection.ToArray())
        {
        }

        public EnhInshopCollection(IEnumerable<T> items)
            : this(GetBasicInshopItemList(items))
        {
        }

        public EnhInshopCollection()
        {
        }

        private static List<BasicInshopItem<T>> GetBasicInshopItemList(IEnumerable<T> items)
        {
            List<BasicInshopItem<T>> _list = new List<BasicInshopItem<T>>();
            foreach (T value in items)
            {
                BasicInshopItem<T> _item = new BasicInshopItem<T>(value);
                _list.Add(_item);
            }
            return _list;
        }

        #endregion

        #region Selektor

        private BasicInshopItem<T> _SelectedValue = null;

        /// <summary>
        /// Identifikator vybrateho prvku v kolekcii. Ak je to null, nebude pouzity
        /// </summary>
        public object SelectedValue
        {
            get { return _SelectedValue; }
            set {
                
                // Values that are not BasicInshopItem<T> are silently ignored, and the previous
                // selection stays.
                if(value == null) 
                    _SelectedValue = null;
                else if (value is BasicInshopItem<T>)
                _SelectedValue = (BasicInshopItem<T>)value; 
            }
        }

        /// <summary>
        /// Identifikator vybrateho prvku v kolekcii. Ak je to null, nebude pouzity
        /// </summary>
        public BasicInshopItem<T> SelectedGValue
        {
            get { return _SelectedValue; }
            set { _SelectedValue = value;}
        }

        #endregion

        #region Virtualne a Overridnute metody

        /// <summary>
        /// Pocet prvkov v kolekcii
        /// </summary>
        public override int Count
        {
            get
            {
                if (List != null)
                    return List.Count;
                else return 0;
            }
        }

        /// <summary>
        /// Vrati prvok v kolekcii
        /// </summary>
        public override Object this[int index]
        {
            get
            {
                if (List != null)
                    return List[index];
                else return null;
            }
        }
        #endregion

        #region IIsSelectedInColl Members

        /// <summary>
        /// Virtualna metoda. Pokial chceme typ prvku zistit na zaklade obsahu kolekcii, overridneme ju.
        /// </summary>
        
        public override System.Type ItemType
        {
            get
            {
                return typeof(T);
            }
        }

        /// <summary>
        /// Potomkovia mozu osetrit, ci je aktualny prvok v kolekcii označený ako vybrany.
        /// </summary>

        public override bool CurrentRecIsSelected
        {
            get
            {
                if (SelectedIndex == RecNo)
                    return true;
                else
                    if (_SelectedValue != null && CurrentItem() != null && Object.Equals(((IInShopItem)_SelectedValue).GetValue(String.Empty), CurrentItem().GetValue(String.Empty)))
                    return true;
                else
                    return false;
            }
        }

        #endregion

        /// <summary>
        /// Vygenerovanie COMMON XMLka pre plugin a mobilne zariadenia. 
        /// </summary>
        /// <param name="parentNode">Rodic elementu.</param>
        /// <param name="cfgItem"></param>
        internal override void ToXml(XmlElement parentNode, Quaretix.InShop.BusinessLayer.DataExchangeConfig.ExchConfigItem cfgItem)
        {
            String itemTag = String.Empty;
            if (cfgItem != null && cfgItem.ChildItems.Length > 0)
            {
                itemTag = cfgItem.ChildItems[0].Property;
            }
            else
                itemTag = "VALUE";

            XmlNode valueNode;
            // Every item must be a BasicInshopItem<T>, or the cast in foreach throws.
            foreach (BasicInshopItem<T> value in this)
            {
                valueNode = parentNode.OwnerDocument.CreateElement(itemTag);
                valueNode.InnerText = value.Value.ToString();
                parentNode.AppendChild(valueNode);
            }
        }
    }

    public class BasicInshopItem : IInShopItem
    {
        private Object _Value;
        
        public BasicInshopItem(Object value)
        {
            _Value = value;
        }
        #region IInShopItem Members

        /// <summary>
        /// Vrati hodnotu prvku kolekcie podla nazvu
        /// </summary>
        /// <param name="name">Docasne, pokym na zaklade nazvu nekablikujem pole nazvu</param>
        
        Object IInShopItem.GetValue(String name)
        {
            return _Value;
        }

        #endregion
    }

    public class BasicInshopItem<T> : IInShopItem
    {
        private Object _Value;
        
        public BasicInshopItem(T value)
        {
            _Value = value;
        }
        #region IInShopItem Members

        /// <summary>
        /// Vrati hodnotu prvku kolekcie podla nazvu
        /// </summary>
        /// <param name="name">Docasne, pokym na zaklade nazvu nekablikujem pole nazvu</param>
        
        Object IInShopItem.GetValue(String name)
        {
            return _Value;
        }

        public override string ToString()
        {
            // Throws when the wrapped value is null.
            return _Value.ToString(); 
        }

        #endregion

        public T Value { get { return (T)_Value;} }
    }

}
