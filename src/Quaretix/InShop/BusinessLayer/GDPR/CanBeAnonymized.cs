/*
 * Property attribute read by AnonymizeDataProvider. Value enables anonymization, and SwapToNewGUID
 * gives string properties a new GUID instead of shortening them. DataType stays null unless the
 * three-argument constructor sets it, and it limits which requested data type the property belongs
 * to. All values are fixed at construction, and a property can carry at most one instance.
 */
using System;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class CanBeAnonymized : Attribute
    {
        private bool _canBeAnonymized = false;
        private bool _swapToNewGUID = false;
        /// <summary>
        /// Null means no data type was given; AnonymizeDataProvider then treats the property as
        /// MAIN.
        /// </summary>
        private EnumMainAuxData? _eDataType = null;

        public bool Value { get { return _canBeAnonymized; } }

        public bool SwapToNewGUID { get { return _swapToNewGUID; } }

        public EnumMainAuxData? DataType { get { return _eDataType; } }

        public CanBeAnonymized(bool CanBeAnonymized)
        {
            _canBeAnonymized = CanBeAnonymized; 
        }

        public CanBeAnonymized(bool CanBeAnonymized, bool SwapToNewGUID)
        {
            _canBeAnonymized = CanBeAnonymized;
            _swapToNewGUID = SwapToNewGUID;
        }

        public CanBeAnonymized(bool CanBeAnonymized, bool SwapToNewGUID, EnumMainAuxData eDataType)
        {
            _canBeAnonymized = CanBeAnonymized;
            _swapToNewGUID = SwapToNewGUID;
            _eDataType = eDataType;
        }
    }
}
