namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Extra pays start at 101, apart from the discount kinds 1 to 10.
    /// </summary>
    public enum EnumDiscountType
    {
        PERSONAL = 1,
        SPECIAL = 2,
        ACTION = 3,
        AMMOUNT = 4,
        VOLUME = 5,
        VOLUMEFORLEVEL = 6,
        MARGINTOBUYINGPRICE = 7,
        MINIMALMARGINTOBUYINGPRICE = 8,
        MARGINTORECOMMENDEDPRICE = 9,
        COMPONENTDISCOUNT = 10,
        /// <summary>
        /// Kinds the price module and product links name; their codes are not known from the
        /// code and follow in declaration order. MEMBERSHIP is the personal (membership) discount.
        /// </summary>
        PRODUCT = 11,
        CATEGORY = 12,
        EXTERN = 13,
        SetRel = 14,
        DiscRel = 15,
        PostfreeRel = 16,
        MEMBERSHIP = PERSONAL,
        /// <summary>Base of the extra pay types: EXTRAPAY_n = EXTRAPAY + n.</summary>
        EXTRAPAY = 100,
        EXTRAPAY_1=101,
        EXTRAPAY_2=102,
        EXTRAPAY_3 = 103,
        EXTRAPAY_4 = 104,
        EXTRAPAY_5 = 105,
        /// <summary>
        /// Names the price module uses for the extra pays: settling (1), author (2) and the user
        /// extra pays (3 to 5).
        /// </summary>
        SettlingExtraPay = EXTRAPAY_1,
        AuthorExtraPay = EXTRAPAY_2,
        UserExtraPay1 = EXTRAPAY_3,
        UserExtraPay2 = EXTRAPAY_4,
        UserExtraPay3 = EXTRAPAY_5
    }
}
