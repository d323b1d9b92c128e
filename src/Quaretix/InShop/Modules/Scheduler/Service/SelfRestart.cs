/*
 * Declares a parameterless callback delegate type that returns nothing.
 */
namespace Quaretix.InShop.Modules.Scheduler.Service
{
    public delegate void SelfRestart();
}
