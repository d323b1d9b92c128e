/*
 * Pairs an ID, exposed read-only, with a URLReferenceCollection that is reachable only through a
 * private property.
 */
namespace Quaretix.InShop.BusinessLayer
{
	public class URLReferenceHolder
	{
        private int _IDURLReferenceHolder;
        private URLReferenceCollection _related_URLReferences;

        public int IDURLReferenceHolder
		{
			get{return _IDURLReferenceHolder;}
                }

        private URLReferenceCollection related_URLReferences
		{
			get{return _related_URLReferences;}
			set{_related_URLReferences = value;}
		}
	}
}
