/*
 * Turns an exchange config name into an ISObjectType plus an optional list of DefaultProps
 * filters, and sets up newly created objects for some of those names. Several names map onto a
 * shared type: "customer" onto "account", two order names onto "order", and six discount names
 * onto "discount". The DefaultProps entries tell those names apart, and ChangeReader turns each
 * entry into a where-filter. SetInitProps does the opposite job when objects are written: it
 * stamps the role or discount type onto new objects, so that they match the filter their name
 * implies. Name matching in both methods ignores case, through ToLower.
 */
using System;
using System.Collections.Generic;
using BussinesLayer = Quaretix.InShop.BusinessLayer;
using DynSql = Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.DataExchange {
   public class StaticFuncs {


       /// <summary>
       /// Props is null when no filter applies, which means the default branch, or "neworder" in
       /// server mode. A null configName throws from ToLower before any lookup.
       /// </summary>
       public static BussinesLayer.ISObjectType GetIsObjectType(BusinessLayer.BusinessCore Core, string configName, out List<DefaultProps> Props) {
           BussinesLayer.ISObjectType objType = null;
           Props = null;
           switch (configName.ToLower()) {
               case "customer":
                   objType = Core.GetISObjectTypeByConfigName("account");
                   // Constraint, Operator and ConstraintValue are the fields ChangeReader turns
                   // into a filter; Operator is not assigned here, so the entry keeps the
                   // DefaultProps default.
                   DefaultProps p = new DefaultProps();
                   p.Constraint = "RoleID";
                   p.Property = "Role";
                   // Value holds the role object returned by the core, while ConstraintValue holds
                   // the Customer enum number as text, for the SQL filter.
                   p.Value = Core.GetRole(BusinessLayer.EnumRole.Customer);
                   p.ConstraintValue = ((int)BusinessLayer.EnumRole.Customer).ToString();
                   Props = new List<DefaultProps>();
                   Props.Add(p);
                   break;
               case "businesstaggroups":
                   objType = Core.GetISObjectTypeByConfigName("TAGGROUPS");
                   p = new DefaultProps();
                   p.Constraint = "Using";
                   p.Property = "Using";
                   p.Value = 1;
                   p.ConstraintValue = "1";
                   Props = new List<DefaultProps>();
                   Props.Add(p);
                   break;
               case "neworder":
                   objType = Core.GetISObjectTypeByConfigName("order");
                   // The IsNew filter is added only outside server mode; in server mode Props
                   // stays null, so no IsNew filter applies.
                   if (!Core.ServerMode) {
                       p = new DefaultProps();
                       p.Constraint = "IsNew";
                       p.Property = "New";
                       p.Value = 0;
                       // NONEQUAL against "1" keeps orders whose IsNew constraint is anything
                       // other than 1.
                       p.Operator = DynSql.EnumCompareOperator.NONEQUAL;
                       p.ConstraintValue = "1";
                       Props = new List<DefaultProps>();
                       Props.Add(p);
                   }
                   break;
               case "deletedorder":
                   objType = Core.GetISObjectTypeByConfigName("order");
                   // Only the filter fields are set here; Property and Value keep their defaults.
                   p = new DefaultProps();
                   p.Constraint = "IsDeleted";
                   p.Operator = DynSql.EnumCompareOperator.ISEQUAL;
                   p.ConstraintValue = "1";
                   Props = new List<DefaultProps>();
                   Props.Add(p);
                   break;
               case "volumediscount":
                   objType = Core.GetISObjectTypeByConfigName("discount");
                   p = new DefaultProps();
                   p.Constraint = "DiscountType";
                   p.Property = "DiscountType";
                   p.Value = 5;
                   p.Operator = DynSql.EnumCompareOperator.ISEQUAL;
                   // The filter compares DiscountType with the Volume constant from the Discount
                   // class, given as text.
                   p.ConstraintValue = ((int)BusinessLayer.Discount.DiscountTypeConst.Volume).ToString();
                   Props = new List<DefaultProps>();
                   Props.Add(p);
                   break;
               case "extrapay":
                   objType = Core.GetISObjectTypeByConfigName("discount");
                   p = new DefaultProps();
                   p.Constraint = "DiscountType";
                   p.Property = "DiscountType";
                   p.Value = 100;
                   // Keeps discounts whose DiscountType is greater than 100.
                   p.Operator = DynSql.EnumCompareOperator.HIGHER;
                   p.ConstraintValue = "100";
                   Props = new List<DefaultProps>();
                   Props.Add(p);
                   break;
               // Adds two entries, DiscountType greater than 7 and less than 10; for integer
               // types, both hold only for 8 and 9.
               case "otherdiscount":
                   objType = Core.GetISObjectTypeByConfigName("discount");
                   p = new DefaultProps();
                   p.Constraint = "DiscountType";
                   p.Property = "DiscountType";
                   p.Value = 100;
                   p.Operator = DynSql.EnumCompareOperator.HIGHER;
                   p.ConstraintValue = "7";
                   Props = new List<DefaultProps>();
                   Props.Add(p);
                   // A second entry is built, so the list holds two separate filters rather than
                   // one.
                   p = new DefaultProps();
                   p.Constraint = "DiscountType";
                   p.Property = "DiscountType";
                   p.Value = 100;
                   p.Operator = DynSql.EnumCompareOperator.LESS;
                   p.ConstraintValue = "10";
                   Props.Add(p);
                   break;
               case "actiondiscount":
                   objType = Core.GetISObjectTypeByConfigName("discount");
                   p = new DefaultProps();
                   // In exchange mode the separate IsActionDiscountForExchange constraint is
                   // compared with 1. Otherwise DiscountType is compared with the Action constant.
                   if (Core.ForExchange) {
                       p.Constraint = "IsActionDiscountForExchange";
                       p.Property = "DiscountType";
                       p.Value = 3;
                       p.Operator = DynSql.EnumCompareOperator.ISEQUAL;
                       p.ConstraintValue = "1";
                   }
                   else {
                       p.Constraint = "DiscountType";
                       p.Property = "DiscountType";
                       p.Value = 3;
                       p.Operator = DynSql.EnumCompareOperator.ISEQUAL;
                       p.ConstraintValue = ((int)BusinessLayer.Discount.DiscountTypeConst.Action).ToString();
                   }
                   Props = new List<DefaultProps>();
                   Props.Add(p);
                   break;
               case "personaldiscount":
                   objType = Core.GetISObjectTypeByConfigName("discount");
                   p = new DefaultProps();
                   p.Constraint = "DiscountType";
                   p.Property = "DiscountType";
                   p.Value = 1;
                   p.Operator = DynSql.EnumCompareOperator.ISEQUAL;
                   p.ConstraintValue = ((int)BusinessLayer.Discount.DiscountTypeConst.Personal).ToString();
                   Props = new List<DefaultProps>();
                   Props.Add(p);
                   break;
               case "specialdiscount":
                   objType = Core.GetISObjectTypeByConfigName("discount");
                   p = new DefaultProps();
                   p.Constraint = "DiscountType";
                   p.Property = "DiscountType";
                   p.Value = 2;
                   p.Operator = DynSql.EnumCompareOperator.ISEQUAL;
                   p.ConstraintValue = ((int)BusinessLayer.Discount.DiscountTypeConst.Special).ToString();
                   Props = new List<DefaultProps>();
                   Props.Add(p);
                   break;
               default:
                   // The name is passed on in its original casing; ToLower is used only to pick
                   // the case.
                   objType = Core.GetISObjectTypeByConfigName(configName);
                   break;
           }
           return objType;
       }

       /// <summary>
       /// Any exception, including one from a null configName or from the lookup, is turned into a
       /// null return with Props set to null. Props must be assigned in the catch, because the
       /// throwing call may not have assigned it.
       /// </summary>
       public static BussinesLayer.ISObjectType GetIsObjectTypeOrNull(BusinessLayer.BusinessCore Core, string configName, out List<DefaultProps> Props) {
           try {
               return GetIsObjectType(Core, configName, out Props);
           }
           catch (Exception) {
               Props = null;
               return null;
           }
       }


       /// <summary>
       /// Names without a case here, such as "extrapay", "otherdiscount" and the order names, leave
       /// the object unchanged.
       /// </summary>
       public static void SetInitProps(BusinessLayer.BusinessCore Core, string configName, BussinesLayer.ISObjectBase BObject) {
           BussinesLayer.ISObjectType objType = null;
           switch (configName.ToLower()) {
               case "customer":
                   // BObject must be an Account here, or the as-cast gives null and member access
                   // throws. The role is set to Customer only when the account is newly created or
                   // its IDRole is Int32.MinValue; otherwise the empty branch keeps the existing
                   // role.
                   if (BObject.GetTotalSaveState() != BusinessLayer.EnumSaveState.EsNewCreated && (((BObject) as BusinessLayer.Account).IDRole != Int32.MinValue)) { }
                   else {
                       (BObject as BusinessLayer.Account).AccountRole = Core.GetRole(BusinessLayer.EnumRole.Customer);
                   }
                   // After that step, an account with any other role is rejected. For example, an
                   // existing account whose IDRole is a set non-customer value skips the
                   // assignment above and throws EInvalidRole here.
                   if ((BObject as BusinessLayer.Account).IDRole != (int)BusinessLayer.EnumRole.Customer) throw new EInvalidRole("Account already exists in another role " + (BObject as BusinessLayer.Account).IDRole.ToString());
                   break;
               case "volumediscount":
                   // Only newly created discounts get the Volume type; existing discounts keep the
                   // type they already have.
                   if (BObject.GetTotalSaveState() == BusinessLayer.EnumSaveState.EsNewCreated) (BObject as BusinessLayer.Discount).DiscountType = (short)BusinessLayer.Discount.DiscountTypeConst.Volume;
                   break;
               case "actiondiscount":
                   if (BObject.GetTotalSaveState() == BusinessLayer.EnumSaveState.EsNewCreated) (BObject as BusinessLayer.Discount).DiscountType = (short)BusinessLayer.Discount.DiscountTypeConst.Action;
                   break;
               case "personaldiscount":
                   if (BObject.GetTotalSaveState() == BusinessLayer.EnumSaveState.EsNewCreated) (BObject as BusinessLayer.Discount).DiscountType = (short)BusinessLayer.Discount.DiscountTypeConst.Personal;
                   break;
               case "specialdiscount":
                   if (BObject.GetTotalSaveState() == BusinessLayer.EnumSaveState.EsNewCreated) (BObject as BusinessLayer.Discount).DiscountType = (short)BusinessLayer.Discount.DiscountTypeConst.Special;
                   break;
           }
       }
    }
}
