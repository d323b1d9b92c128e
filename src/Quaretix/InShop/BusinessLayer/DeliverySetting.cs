/*
 * Holds the delivery parameters of one BusinessCore: a floor flag, packing and parcel weight
 * limits, and four parcel-merging flags. The fields start from their initialiser defaults, and the
 * constructor then overlays them at once from the DELIVERYSETTINGS global settings section through
 * RefreshSetting. The floor and weight values can also be set in memory, but a later
 * RefreshSetting overwrites them whenever the section exists. The merging flags change only
 * through a refresh.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public class DeliverySetting
    { 
        private BusinessCore _BusinessCore;
        private bool _Floor=true;
        private double _MinimalPackingWeight=0.1;
        private double _MaxParcelWeight=30;
        private double _MinimalParcelWeight=0.1;
        private bool _MergingItemsDisabled = false;
        private bool _MergingItemsFromStorage = false;
        private bool _MergingVariousItems = false;
        private bool _WaitForAllGoods = false;

        public DeliverySetting(BusinessCore inBusinessCore)
        {
            _BusinessCore = inBusinessCore;
            // _BusinessCore must be assigned first, because the refresh reads the settings section
            // through it.
            RefreshSetting();
        }

        public void RefreshSetting()
        {
            // The section is read again on every call, so calling this after settings change picks
            // up the new values.
            GlobalSettSection section = _BusinessCore.GetGlobalSettSection("DELIVERYSETTINGS");

            // Without the section, every field keeps its current value. On the first call that is
            // the initialiser default, e.g. 30 for MaxParcelWeight.
            if (section != null)
            {
                // Each cast unboxes, so a null or a value of another boxed type (say an Int32 for
                // a weight) throws. Fields assigned before that point stay updated.
                _Floor = (bool)section.FindValue("BASIC", "Floor");
                _MinimalPackingWeight = (double)section.FindValue("BASIC", "MinimalPackingWeight");
                _MaxParcelWeight = (double)section.FindValue("BASIC", "MaxParcelWeight");
                _MinimalParcelWeight = (double)section.FindValue("BASIC", "MinimalParcelWeight");
                _MergingItemsDisabled = (bool)section.FindValue("MERGINGPARCELS", "MergingItemsDisabled");
                _MergingItemsFromStorage = (bool)section.FindValue("MERGINGPARCELS", "MergingItemsFromStorage");
                _MergingVariousItems = (bool)section.FindValue("MERGINGPARCELS", "MergingVariousItems");
                _WaitForAllGoods = (bool)section.FindValue("MERGINGPARCELS", "WaitForAllGoods");
            }
        }

        public bool Floor
        {
            get { return _Floor; }
            set { _Floor = value; }
        }
        public double MinimalPackingWeight 
        {
            get   { return _MinimalPackingWeight; } 
            set { _MinimalPackingWeight = value; } 
        }
        public double MaxParcelWeight 
        {
            get { return _MaxParcelWeight; }
            set { _MaxParcelWeight = value; }
        }
        public double MinimalParcelWeight 
        { get { return _MinimalParcelWeight; } 
            set { _MinimalParcelWeight = value; } 
        }

        /// <summary>
        /// The merging flags have no setters, so only RefreshSetting can change them after
        /// construction.
        /// </summary>
        public bool MergingItemsDisabled { get { return _MergingItemsDisabled; } }
        public bool MergingItemsFromStorage { get { return _MergingItemsFromStorage; } }
        public bool MergingVariousItems { get { return _MergingVariousItems; } }
        public bool WaitForAllGoods { get { return _WaitForAllGoods; } }
    }
}
