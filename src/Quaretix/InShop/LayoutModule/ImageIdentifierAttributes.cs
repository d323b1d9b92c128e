/*
 * Field holder for an image identifier record whose primary key is IDImageIdentifier; the numeric
 * fields start at Int32.MinValue and the strings start empty.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class ImageIdentifierAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDImageIdentifier;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDImageIdentifier = Value;
        }
        public int IDImageIdentifier = Int32.MinValue;
        public string Name = String.Empty;
        public string Description = String.Empty;
        public int Priority = Int32.MinValue;
    }
}
