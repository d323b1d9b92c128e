/*
 * Thread-safe cache of string arrays keyed by parent level and language.
 */
using System.Collections.Concurrent;

namespace Quaretix.InShop.Modules.FriendlyURL {
    public class LevelsCache : ConcurrentDictionary<LevelsCacheKey, string[]> {

    }
}
