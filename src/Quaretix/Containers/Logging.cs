using System;

namespace Quaretix.Containers
{
    /// <summary>
    /// Handler that takes a message and/or a caught exception (either may be null).
    /// </summary>
    public delegate void Logging(string message, Exception exception);
}
