/*
 * Extends the local domain redirection setting with an alias domain and two default-redirection
 * flags, and converts it to and from the ReferenceCAConnect.DomainRedirectionSetting transfer
 * type. The redirection types travel as short values there and are cast back to the local enums on
 * the way in.
 */
using System;
using Quaretix.InShop.Modules.FriendlyURL;
using Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile.Aliases
{
    public class AliasRedirectionSetting : DomainRedirectionSetting
    {
        public String Domain;
        public bool UseDefaultDomainRedirection = true;
        public bool UseDefaultProtocolRedirection = true;

        public AliasRedirectionSetting() { }

        /// <summary>
        /// Copy constructor; a null source leaves this class's own fields at their defaults, with
        /// both flags true.
        /// </summary>
        public AliasRedirectionSetting(AliasRedirectionSetting source)
            : base(source)
        {
            if (source != null)
            {
                this.Domain = source.Domain;
                this.UseDefaultDomainRedirection = source.UseDefaultDomainRedirection;
                this.UseDefaultProtocolRedirection = source.UseDefaultProtocolRedirection;
            }
        }

        /// <summary>
        /// Builds from the remote type; the short codes are cast to the local enums by numeric
        /// value, so both enum sides must keep the same numbering.
        /// </summary>
        public AliasRedirectionSetting(ReferenceCAConnect.DomainRedirectionSetting webSource)
        {
            UseDefaultDomainRedirection = webSource.UseDefaultDomainRedirection;
            UseDefaultProtocolRedirection = webSource.UseDefaultProtocolRedirection;
            Domain = webSource.Domain;
            DomainRedirectionType = (DomainRedirectionType)webSource.DomainRedirectionType;
            ProtocolRedirectionType = (ProtocolRedirectionType)webSource.ProtocolRedirectionType;
            TargetDomain = webSource.TargetDomain;
        }

        /// <summary>
        /// Inverse of the remote constructor: enum values go out as their short codes.
        /// </summary>
        internal ReferenceCAConnect.DomainRedirectionSetting ToRemoteRedirectionSetting()
        {
            return new ReferenceCAConnect.DomainRedirectionSetting()
            {
                UseDefaultDomainRedirection = UseDefaultDomainRedirection,
                UseDefaultProtocolRedirection = UseDefaultProtocolRedirection,
                Domain = Domain,
                DomainRedirectionType = (short)DomainRedirectionType,
                ProtocolRedirectionType = (short)ProtocolRedirectionType,
                TargetDomain = TargetDomain
            };

        }
    }
}
