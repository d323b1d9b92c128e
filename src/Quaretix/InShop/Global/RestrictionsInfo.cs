using System.Collections.Generic;

namespace Quaretix.InShop.Global
{
    public class RestrictionsInfo
    {
        /// <summary>
        /// Both lists start empty rather than null, so callers can enumerate them straight away.
        /// </summary>
        internal RestrictionsInfo()
        {
            AllRestrictions = new List<RestrictionChecker.RestrictionValidityInfo>();
            InvalidRestrictions = new List<RestrictionChecker.RestrictionValidityInfo>();
        }

        /// <summary>Seznam vsech uplatnovanych omezeni po jejich inicializaci.<br/>
        /// Pro nase ucely je lepsi zde mit, protoze v pripade, ze se nejake omezeni nenacte,<br/>
        /// ale kody logiky jej ocekavaji, je lepsi od nich komunikovat "mame zde omezeni 'Prijem prodejen' ktere se nepodarilo inicializovat"<br/>
        /// A dilci metody si pak nechaji natahnout, nez totalni fail na dateil vyjimce v podobe nenalezneho termu v XML.</summary>
        public List<RestrictionChecker.RestrictionValidityInfo> AllRestrictions { get; private set; }

        /// <summary>Seznam vsech uplatnovanych omezeni po jejich inicializaci, ktera se nepodarilo nacist. Tedy None jsou zde vzdy.</summary>
        public List<RestrictionChecker.RestrictionValidityInfo> InvalidRestrictions { get; private set; }

    }
}
