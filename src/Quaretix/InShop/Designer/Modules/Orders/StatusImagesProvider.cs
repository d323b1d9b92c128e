/*
 * Maps order, payment and delivery state codes to 16x16 images from the module resources. All
 * three mappings share one cache keyed by resource name, so a name such as "status_green" is
 * loaded once and the same Image object is returned for a finished order, a finished payment or a
 * delivered delivery. getImage reads a resource only on the first request for its name. When the
 * resource is missing or null, getImage caches and returns a blank bitmap instead. Codes without a
 * case fall to a default image: blue for orders, gray for payments and deliveries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules.Orders.Properties;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    /// <summary>
    /// 16x16 images of the order, payment and delivery states; a blank image stands in where the
    /// resource image is missing.
    /// </summary>
    public class StatusImagesProvider
    {
        /// <summary>
        /// Entries stay for the provider's lifetime, and callers receive the cached instance
        /// itself, so the same object goes to every caller asking for that name.
        /// </summary>
        private Dictionary<string, Image> _images = new Dictionary<string, Image>();

        /// <summary>
        /// The resource is passed as a delegate so it is read only when the name is not cached yet.
        /// </summary>
        private Image getImage(string name, Func<Image> resource)
        {
            Image image;
            if (_images.TryGetValue(name, out image))
                return image;
            try
            {
                // Only a missing manifest resource is caught; any other exception from the
                // resource propagates and nothing is cached.
                image = resource();
            }
            catch (System.Resources.MissingManifestResourceException)
            {
                image = null;
            }
            if (image == null)
                image = new Bitmap(16, 16);
            // The fallback is cached too, so a missing resource is not looked up again. Add cannot
            // meet a duplicate here, because TryGetValue has just missed.
            _images.Add(name, image);
            return image;
        }

        /// <summary>
        /// Image of the built-in order state (the code of EnumOrderState); the same colours as the
        /// order list.
        /// </summary>
        public Image GetOrderStateImage(int stateCode)
        {
            // Any int is accepted; a code that matches no case gets the blue image.
            switch ((EnumOrderState)stateCode)
            {
                case EnumOrderState.ACCEPTED:
                    return getImage("status_orange", delegate { return Resources.status_orange; });
                case EnumOrderState.FINISHED:
                    return getImage("status_green", delegate { return Resources.status_green; });
                // PROCESSING and REACTION share the red image.
                case EnumOrderState.PROCESSING:
                case EnumOrderState.REACTION:
                    return getImage("status_red", delegate { return Resources.status_red; });
                case EnumOrderState.PARTIALLY_EXECUTED:
                    return getImage("status_yellow", delegate { return Resources.status_yellow; });
                case EnumOrderState.CANCELLED:
                    return getImage("status_pink", delegate { return Resources.status_pink; });
                case EnumOrderState.ISSUED:
                    return getImage("status_violet", delegate { return Resources.status_violet; });
                case EnumOrderState.RETURNED_COMPLAINT:
                    return getImage("status_green_red3", delegate { return Resources.status_green_red3; });
                case EnumOrderState.UNEXECUTABLE:
                    return getImage("status_light_green", delegate { return Resources.status_light_green; });
                case EnumOrderState.UNDELIVERED:
                    return getImage("status_green_warning", delegate { return Resources.status_green_warning; });
                case EnumOrderState.RETURNED_TRIALPERIOD:
                    return getImage("status_green_red1", delegate { return Resources.status_green_red1; });
                case EnumOrderState.SUCCESSFULLY_DELIVERED:
                    return getImage("status_green_hand", delegate { return Resources.status_green_hand; });
                default:
                    return getImage("status_blue", delegate { return Resources.status_blue; });
            }
        }

        /// <summary>
        /// Image of the payment state (the code of EnumPaymentState).
        /// </summary>
        public Image GetPaymentStateImage(int stateCode)
        {
            // This blue image is the same cached object as the default order-state image; unknown
            // payment codes show gray.
            switch ((EnumPaymentState)stateCode)
            {
                case EnumPaymentState.ISSUED:
                    return getImage("status_blue", delegate { return Resources.status_blue; });
                case EnumPaymentState.CANCELLED:
                    return getImage("status_red", delegate { return Resources.status_red; });
                case EnumPaymentState.REFUSED:
                    return getImage("status_pink", delegate { return Resources.status_pink; });
                case EnumPaymentState.REQUEST_ACCEPTED:
                    return getImage("status_yellow", delegate { return Resources.status_yellow; });
                case EnumPaymentState.ACCEPTED:
                    return getImage("status_light_green", delegate { return Resources.status_light_green; });
                case EnumPaymentState.FINISHED:
                    return getImage("status_green", delegate { return Resources.status_green; });
                default:
                    return getImage("status_gray", delegate { return Resources.status_gray; });
            }
        }

        /// <summary>
        /// Image of the delivery state (the code of EnumDeliveryState).
        /// </summary>
        public Image GetDeliveryStateImage(int stateCode)
        {
            // Unknown delivery codes show gray, like unknown payment codes.
            switch ((EnumDeliveryState)stateCode)
            {
                case EnumDeliveryState.WAITINGFOREXPEDITION:
                    return getImage("status_yellow", delegate { return Resources.status_yellow; });
                case EnumDeliveryState.EXPEDITED:
                    return getImage("status_blue", delegate { return Resources.status_blue; });
                case EnumDeliveryState.ONTHEROAD:
                    return getImage("status_dark_blue", delegate { return Resources.status_dark_blue; });
                case EnumDeliveryState.DELIVERED:
                    return getImage("status_green", delegate { return Resources.status_green; });
                default:
                    return getImage("status_gray", delegate { return Resources.status_gray; });
            }
        }
    }
}
