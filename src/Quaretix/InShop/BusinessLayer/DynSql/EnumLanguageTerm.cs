/*
 * Four language choices, numbered 0 to 3 in declaration order.
 */
namespace Quaretix.InShop.BusinessLayer.DynSql
{
    public enum EnumLanguageTerm
    {
        Czech,
        Slovak,
        English,
        German
    }
}
