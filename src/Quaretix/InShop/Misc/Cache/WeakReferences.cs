/*
 * Holds objects through weak references by string key, so an entry does not keep its object alive.
 * A read falls back to the entry under DefaultKey when its key is missing or its object has been
 * collected.
 */
using System;
using System.Runtime.CompilerServices;
using System.Web;

namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Tøída zapouzdøující weak reference
    /// </summary>
    public class WeakReferences
    {
        System.Collections.Concurrent.ConcurrentDictionary<string, WeakReference> _htReferences = new System.Collections.Concurrent.ConcurrentDictionary<string, WeakReference>();

        public WeakReferences()
        {
        }

        public static string DefaultKey()
        {
            return "-1;-1";
        }

        /// <summary>
        /// CreateKey(3, 7) gives "3;7", and DefaultKey has the same form as CreateKey(-1, -1).
        /// </summary>
        public static string CreateKey(int i1, int i2)
        {
            return i1.ToString() + ';' + i2.ToString();
        }

        public void Add(string key, object o)
        {

            if (_htReferences.ContainsKey(key))
            {
                _htReferences[key] = new WeakReference(o);
            }
            else
            {
                _htReferences.TryAdd(key, new WeakReference(o));

            }
        }

        /// <summary>
        /// Removes every entry before adding, so this key is left as the only one.
        /// </summary>
        public void AddFirst(string key, object o)
        {
            _htReferences.Clear();
            Add(key, o);
        }

        /// <summary>
        /// Vycisteni vsech weakreferences
        /// </summary>
        public void Clear()
        {
            _htReferences.Clear();
        }

        /// <summary>
        /// Returns reference to item.
        /// </summary>
        /// <param name="key">Identification of item (see CreateKey); falls back to DefaultKey</param>
        public object Get(string key)
        {
            object retVal = null;
            if (_htReferences.ContainsKey(key))
            {
                retVal = _htReferences[key].Target;
            }

            // The key comparison stops the recursion after one level. Null is returned when the
            // default entry is also missing or its object has been collected.
            if (retVal == null && key != DefaultKey())
            {
                retVal = Get(DefaultKey());
            }

            return retVal;
        }
    }
}
