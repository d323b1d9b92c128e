/*
 * Thrown when a check is requested while the worker is still running.
 */
using System;


namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    public class BackgroundworkerIsBusy : Exception
    {
        public BackgroundworkerIsBusy(string message): base(message){ }
    }
}
