/*
 * Adds an ISObjectData field to BaseData; the constructor goes through BaseData's zero-capacity
 * constructor, so Data starts empty.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.BusinessLayer;
namespace Quaretix.InShop.MicroCore
{
    public class GenISObjectData : BaseData
    {
        public ISObjectData ISObjectData;

        /// <summary>
        /// ctor
        /// </summary>
        ///<see cref="BaseData.BaseData()"/>
        public GenISObjectData() : base() {}
    }
}
