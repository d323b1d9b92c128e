using System.Data.SqlTypes;

using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Web.Configuration;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Web;
using System.Resources;
using Quaretix.InShop.BusinessLayer.GDPR;
using BCrypt.Net;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Trida nese informace pro jednu (uz spootrebovanou) mnozinu kurzu. Pozdeji muzeme tuto tridu rozsirit dale
    /// </summary>
    public class CurrencyRateInfo
    {
        /// <summary>
        /// Kurz od teto vychozi meny
        /// </summary>
        public decimal ForAmount = 1.0m;
        /// <summary>
        /// Od te meny se pocital kurz
        /// </summary>
        public string MainCurrencyCode;
        /// <summary>
        /// Do teto meny se pocital kurz
        /// </summary>
        public string CurrencyCode;
        /// <summary>
        /// Jaka byla calkova konverze
        /// </summary>
        public decimal RateToMainCurrency;
    }
}
