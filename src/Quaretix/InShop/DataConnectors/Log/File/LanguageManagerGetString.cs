/*
 * Delegate that returns a string looked up by table and key.
 */
namespace Quaretix.InShop.DataConnectors.Log.File
{
    public delegate string LanguageManagerGetString(string table, string key);
}
