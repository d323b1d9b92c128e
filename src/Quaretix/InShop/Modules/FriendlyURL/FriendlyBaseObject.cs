/*
 * Abstract base for friendly-URL objects: readonly _ID stays 0, and static TypeCode, starting as
 * FriendlyProduct, is shared by every derived type.
 */
using System;
using System.Web;

using BL = Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using System.Data.SqlClient;

namespace Quaretix.InShop.Modules.FriendlyURL {
    #region Base object

    abstract class FriendlyBaseObject {
        protected readonly int _ID = 0;

        internal static TargetTypeCodeEnum TypeCode = TargetTypeCodeEnum.FriendlyProduct;

        internal FriendlyBaseObject() {
        }

    }
    #endregion 

}
