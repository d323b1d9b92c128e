/*
 * Declares an empty public class whose parameterless constructor does nothing.
 */
namespace LayoutModuleProfile
{
    public class Class1
    {
        public Class1()
        {
        }
    }
}
