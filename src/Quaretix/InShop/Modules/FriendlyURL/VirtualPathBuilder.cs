/*
 * List of virtual-path segments that can be searched, truncated and joined back into a path.
 * Static helpers combine two virtual paths with a single slash at the join and ensure a leading
 * slash.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    internal class VirtualPathBuilder : List<string>
    {
        public VirtualPathBuilder(string Path)
            : base(StringUtils.SeparatePathParts(Path))
        {
        }

        public int FindPathPart(string Content, bool IgnoreCase)
        {
            for (int i = 0; i < Count; i++)
                if (string.Compare(Content, this[i], IgnoreCase) == 0)
                    return i;
            return -1;
        }

        public void RemoveRange(int StartIndex)
        {
            // Removes everything from StartIndex on. A StartIndex equal to Count removes nothing,
            // and a larger one makes List throw.
            RemoveRange(StartIndex, Count - StartIndex);
        }

        public override string ToString()
        {
            StringBuilder Result = new StringBuilder();
            for (int i = 0; i < Count; i++)
            {
                // Each segment gets a leading slash and none trails, so ["a","b"] gives "/a/b"; an
                // empty list gives "" rather than "/".
                Result.Append('/');
                Result.Append(this[i]);
            }
            return Result.ToString();
        }

        public static string CombineVirtualPaths(string Path1, string Path2)
        {
            // Examples: ("/a/", "/b") and ("a", "b") both give "/a/b", and ("", "") gives "/".
            if (string.IsNullOrEmpty(Path1)) return EnsureVirtualPathBeginsSlash(Path2);
            if (string.IsNullOrEmpty(Path2)) return EnsureVirtualPathBeginsSlash(Path1);

            Path1 = EnsureVirtualPathBeginsSlash(Path1);
            if (Path1.EndsWith("/"))
            {
                if (Path2.StartsWith("/"))
                    return Path1 + Path2.Substring(1);
                else
                    return Path1 + Path2;
            }
            else
                return Path1 + EnsureVirtualPathBeginsSlash(Path2);
        }

        public static string EnsureVirtualPathBeginsSlash(string Path)
        {
            if (string.IsNullOrEmpty(Path))
                return "/";
            return Path.StartsWith("/") ? Path : "/" + Path;
        }
    }
}
