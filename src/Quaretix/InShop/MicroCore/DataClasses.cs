namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// Data of the ISObject row of an object.
    /// </summary>
    public class ISObjectData
    {
    }

    /// <summary>
    /// Logged request of a module.
    /// </summary>
    public class LoggedRequest
    {
    }
}

namespace Quaretix.InShop.MicroCore.Catalogue
{
    /// <summary>
    /// Data of one URL reference holder.
    /// </summary>
    public class URLReferenceHolderData : GenISObjectData
    {
    }
}

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
    /// <summary>
    /// Data of one product base.
    /// </summary>
    public class ProductBaseData : GenISObjectData
    {
    }
}

namespace Quaretix.InShop.MicroCore.Orders
{
    /// <summary>
    /// Data of one payment method.
    /// </summary>
    public class PaymentMethodData : GenISObjectData
    {
    }
}
