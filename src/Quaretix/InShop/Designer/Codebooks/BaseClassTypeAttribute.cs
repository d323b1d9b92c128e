using System;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Marks a codebook derived from another one that shares the grid of that base type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class BaseClassTypeAttribute : Attribute
    {
        private Type baseClassType;

        public BaseClassTypeAttribute(Type baseClassType)
        {
            this.baseClassType = baseClassType;
        }

        public Type BaseClassType
        {
            get { return baseClassType; }
        }
    }
}
