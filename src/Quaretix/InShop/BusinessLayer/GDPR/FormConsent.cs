using System;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;

using DynSql = Quaretix.InShop.BusinessLayer.DynSql;
using BusinessLayer = Quaretix.InShop.BusinessLayer;
using MicroCore = Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Plain record of one consent given through a web form; it holds no rules of its own and
    /// checks none of its fields.
    /// </summary>
    public class FormConsent
    {                
        /// <summary>
        /// Nazev formulare
        /// </summary>
        public string Name;
        /// <summary>
        /// Je potreba odeslat slouhlas
        /// </summary>
        public bool Send;
        /// <summary>
        /// Souhlasil
        /// </summary>
        public bool Value;
        /// <summary>
        /// Cas odeslani synhlasu
        /// </summary>
        public DateTime SendOn;
        /// <summary>
        /// Odkud souhlas prisel
        /// </summary>
        public string FromIP;

    }
}
