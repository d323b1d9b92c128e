/*
 * Wraps a fixed array of delivery points; CurrentPoint casts the base CurrentItem, and Search
 * builds a new collection of the points whose Match accepts the text.
 */
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.Modules
{
    public class DeliveryPointCollection : InShopCollection
    {
        public DeliveryPointCollection(IEnumerable<IDeliveryPoint> points)
            : base(points.ToArray())
        {
        }

        public IDeliveryPoint CurrentPoint
        {
            get
            {
				IDeliveryPoint point = (IDeliveryPoint)CurrentItem();
                if (point != null)
					return point;
                else
                    return null;
            }
        }

        public override int Count
        {
            get { return this.List.Count; }
        }

        public override object this[int index]
        {
            get { return this.List[index]; }
        }

        /// <summary>
        /// The original collection is left unchanged; with no matches the result is an empty
        /// collection.
        /// </summary>
        public DeliveryPointCollection Search(string text)
        {
            List<IDeliveryPoint> filtered = new List<IDeliveryPoint>();
            for (int i = 0; i < this.Count; ++i)
            {
                IDeliveryPoint current = (IDeliveryPoint)this[i];
                if (current.Match(text))
                    filtered.Add(current);
            }
            return new DeliveryPointCollection(filtered);
        }
    }
}
