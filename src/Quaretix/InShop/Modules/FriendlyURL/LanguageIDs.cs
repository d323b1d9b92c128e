/*
 * Holds a list of language IDs copied from a dictionary's keys, so removing IDs here leaves the
 * dictionary untouched.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class LanguageIDs
    {
        List<int> _ids = null;

        public LanguageIDs(Dictionary<int, int>.KeyCollection IDs)
        {
            _ids = new List<int>(IDs);
            
        }

        /// <summary>
        /// An ID that is not in the list is ignored.
        /// </summary>
        public void DeleteID(int id)
        {
            _ids.Remove(id);
        }
       
        public IEnumerator<int> GetEnumerator()
        {
            return _ids.GetEnumerator();
        }

        public bool IsEmpty
        {
            get
            {
                return (_ids.Count == 0);
            }
        }
    }
}
