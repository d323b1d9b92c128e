/*
 * Plugs codebook property selection into the shared module method invoker by overriding its
 * selector factory.
 */
namespace Quaretix.InShop.Designer.Codebooks
{
    class MethodInvoker : Modules.Actions.ModuleMethodInvoker
    {
        /// <summary>
        /// Returns a new selector on every call, and nothing is cached between calls.
        /// </summary>
        override protected Quaretix.InShop.Designer.Modules.IPropertySelector GetPropertySelect()
        {
            return new Quaretix.InShop.Designer.Codebooks.Properties_.PropertySelector();
        }
    }
}
