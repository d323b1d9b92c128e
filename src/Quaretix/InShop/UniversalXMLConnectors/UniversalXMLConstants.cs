/*
 * Two enums: kinds of import and export objects, whose names select exchange entities in the
 * setuper, and codebook table kinds it compares with types parsed from parameter identifiers.
 */
namespace Quaretix.InShop.UniversalXMLConnectors {
    public enum eImportExportObjectNames {
        Unknown = 0,
        ImportProduct = 1,
        ImportCustomer,
        ImportOrder,
        ImportInvoices,
        // EXPORT
        ExportCustomer = 12,
        ExportOrder,
        ExportInvoices
    }

    public enum eTabMappingType {
        Unknown = 0,
        PriceList = 1,
        Languages,
        Currency,
        Country,
        VatRateTypes,
        Payment,
        DeliveryMethods,
        OrderState
    }
}
