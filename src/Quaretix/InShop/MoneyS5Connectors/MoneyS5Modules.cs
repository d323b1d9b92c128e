/*
 * Option enums for Money S5 and InShop identifiers, both numbered from 1, and a lookup kind.
 */
namespace Quaretix.InShop.MoneyS5Connectors
{
    public enum GenerateMoneyS5ID
    {
        NoAction = 1,
        ConvertToMoneyID = 2,
        GenereteNewMoneyID = 3
    }

    public enum GenerateInshopID
    {
        NoAction = 1,
        ConvertToInshopID = 2,
        GenereteNewInshopID = 3
    }

    public enum MS5LookupEnum
    {
        DeliveryPayment
    }
}
