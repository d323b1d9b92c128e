/*
 * Holds a domain and protocol redirection choice for the shop's friendly URLs and can fill it from
 * stored layout tags. LoadDefault builds a LayoutModule from the business core, finds the
 * FriendlyURL tag group and its domain and protocol tags, and reads one value from each as text. A
 * missing tag or value falls back to "0". Two converters turn that text into the enum types: each
 * accepts a number or a member name and throws InvalidCastException on anything else, so a bad
 * stored value stops LoadDefault.
 */
using System;
using Quaretix.InShop.Modules.FriendlyURL;
using System.Windows.Forms;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile.Aliases
{
    public class DomainRedirectionSetting
    {
        #region Konstanty

        /// <summary>
        /// Name of the tag group that LoadDefault looks up; the two tag names below are searched
        /// inside it.
        /// </summary>
        protected const string strTagGroups = "FriendlyURL";
        protected const string strDomainsTagName = "FriendlyURLDomains";
        protected const string strProtocolTagName = "FriendlyURLProtocol";
        
        #endregion

        /// <summary>
        /// Public fields with no validation; LoadDefault sets the two enum fields and leaves
        /// TargetDomain as it was.
        /// </summary>
        public DomainRedirectionType DomainRedirectionType;
        public string TargetDomain;
        public ProtocolRedirectionType ProtocolRedirectionType;
        
        public DomainRedirectionSetting()
        {
        }

        /// <summary>
        /// Copy constructor: with a null source every field keeps its default value instead of
        /// throwing.
        /// </summary>
        public DomainRedirectionSetting(DomainRedirectionSetting source)
        {
            if (source != null)
            {
                this.DomainRedirectionType = source.DomainRedirectionType;
                this.TargetDomain = source.TargetDomain;
                this.ProtocolRedirectionType = source.ProtocolRedirectionType;
            }
        }

        #region metody

        /// <summary>
        /// An absent tag or value becomes "0", which the converters turn into the enum member with
        /// value 0 if one is defined, or else an exception.
        /// </summary>
        internal void LoadDefault(Quaretix.InShop.BusinessLayer.BusinessCore businessCore)
        {
            Quaretix.InShop.LayoutModule.LayoutModule layoutModule = new Quaretix.InShop.LayoutModule.LayoutModule(businessCore.DBEngineMod, businessCore.LogModule, businessCore.Cache, businessCore);
            TagGroups groupFriendlyURL = layoutModule.GetTagGroupsByName(strTagGroups);
            
            Tag tagDomains = groupFriendlyURL.Tags.FindTag(strDomainsTagName);
            Tag tagProtocol = groupFriendlyURL.Tags.FindTag(strProtocolTagName);
            
            string domainRedirectionTypeString = LoadStringTagValue(tagDomains, "DomainRedirection", "0");
            DomainRedirectionType = strToDomainRedirectionType(domainRedirectionTypeString);
            
            string protocolRedirectionTypeString = LoadStringTagValue(tagProtocol, "ProtocolRedirection", "0");
            ProtocolRedirectionType = strToProtocolRedirectionType(protocolRedirectionTypeString);
        }

        /// <summary>
        /// Accepts "2" as the member whose value is 2, or a member name such as LeaveUntouched; a
        /// number outside the defined values, e.g. "99", throws rather than yielding an undefined
        /// enum value.
        /// </summary>
        private DomainRedirectionType strToDomainRedirectionType(string value)
        {
            int intValue = 0;
            // Pokud lze hodnotu value převést na číslo, použijeme konverzi číselná
            // hodnota na výčtový typ
            if (int.TryParse(value, out intValue))
            {
                if (Enum.IsDefined(typeof(DomainRedirectionType), intValue))
                {
                    return (DomainRedirectionType)intValue;
                }
                else
                {
                    throw new InvalidCastException("Hodnota " + value + " není platná hodnota výčtu DomainRedirectionType");
                }
            }
            // Jinak použítí parsování výčtového typu
            else
            {
                // The initial value is overwritten by Enum.TryParse, which matches names
                // case-sensitively in this overload, so a wrong-case name reaches the exception.
                DomainRedirectionType drt = DomainRedirectionType.LeaveUntouched;
                if (Enum.TryParse(value, out drt))
                {
                    return drt;
                }
                else
                {
                    throw new InvalidCastException("Hodnota " + value + " není platná hodnota výčtu DomainRedirectionType");
                }
            }
        }

        /// <summary>
        /// Same rules as strToDomainRedirectionType, applied to ProtocolRedirectionType.
        /// </summary>
        private ProtocolRedirectionType strToProtocolRedirectionType(string value)
        {
            int intValue = 0;
            // Pokud lze hodnotu value převést na číslo, použijeme konverzi číselná
            // hodnota na výčtový typ
            if (int.TryParse(value, out intValue))
            {
                if (Enum.IsDefined(typeof(ProtocolRedirectionType), intValue))
                {
                    return (ProtocolRedirectionType)intValue;
                }
                else
                {
                    throw new InvalidCastException("Hodnota " + value + " není platná hodnota výčtu ProtocolRedirectionType");
                }
            }
            // Jinak použítí parsování výčtového typu
            else
            {
                ProtocolRedirectionType prt = ProtocolRedirectionType.LeaveUntouched;
                if (Enum.TryParse(value, out prt))
                {
                    return prt;
                }
                else
                {
                    throw new InvalidCastException("Hodnota " + value + " není platná hodnota výčtu ProtocolRedirectionType");
                }
            }
        }
        /// <summary>
        /// Returns DefaultValue when the tag is null or holds nothing under Name; otherwise the
        /// value's ToString() text, which the converters then parse.
        /// </summary>
        private string LoadStringTagValue(Tag Tag, string Name, string DefaultValue)
        {
            if (Tag == null) return DefaultValue;
            else
            {
                object o = Tag.GetTagValue(Name);
                if (o == null) return DefaultValue;
                else return o.ToString();
            }
        }

        #endregion 
    }
}
