using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Объект реализующий продукт, который внесён в отложенное покупки (нечто вроде списка желаний,
    /// или избранного)
    /// </summary>
    public class WishedProduct
    {

        private short _FondnessLevel;
        /// <summary>
        /// Уровень симпатии.
        /// </summary>
        public short FondnessLevel
        {
            get { return _FondnessLevel;  }
            set { _FondnessLevel = value; }
        }

        private Int32 _IDProduct;
        /// <summary>
        /// ID продукта.
        /// </summary>
        public Int32 IDProduct
        {
            get { return _IDProduct; }
        }

        private Int32 _IDAccount;
        /// <summary>
        /// ID аккаунта пользователя, на чьё имя зарегистрирован продукт.
        /// </summary>
        public Int32 IDAccount
        {
            get { return _IDAccount; }
        }

        /// <summary>
        /// These related objects are private and never assigned here.
        /// </summary>
        private Product _related_Product;
        private Product related_Product
        {
            get { return _related_Product; }
            set { _related_Product = value; }
        }

        private Account _related_Account;
        private Account related_Account
        {
            get { return _related_Account; }
            set { _related_Account = value; }
        }

        public WishedProduct()
        {
            
        }
    }
}
