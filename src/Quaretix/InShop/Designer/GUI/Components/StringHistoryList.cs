using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Most-recent-first list of texts entered by the user, without repeats, kept as one string
    /// (one entry a line) in the user's settings.
    /// </summary>
    public class StringHistoryList : List<string>
    {
        private const int maxCount = 100;

        public StringHistoryList()
        {
        }

        /// <summary>
        /// serialized: a string made by serialize(), or null for an empty list.
        /// </summary>
        public StringHistoryList(object serialized)
        {
            string data = serialized as string;
            if (string.IsNullOrEmpty(data)) return;
            foreach (string line in data.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                if (!Contains(line) && Count < maxCount)
                    base.Add(line);
        }

        /// <summary>
        /// Puts the text first; an equal older entry is removed.
        /// </summary>
        public new void Add(string value)
        {
            if (string.IsNullOrEmpty(value)) return;
            Remove(value);
            Insert(0, value);
            if (Count > maxCount)
                RemoveRange(maxCount, Count - maxCount);
        }

        public List<string> First(int count)
        {
            return GetRange(0, Math.Min(count, Count));
        }

        public string serialize()
        {
            return string.Join("\n", ToArray());
        }
    }
}
