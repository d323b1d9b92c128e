/*
 * Holds one process-wide Random instance, created once by the static constructor.
 */
using System;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public static class RandomGenerator
    {
        public static readonly Random Random;

        static RandomGenerator()
        {
            Random = new Random();
        }
    }
}
