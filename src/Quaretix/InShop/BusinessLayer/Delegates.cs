/*
 * Callback type that takes a level collection with filter and ordering arguments and returns a
 * level collection.
 */
namespace Quaretix.InShop.BusinessLayer
{
	public delegate LevelCollection SetLevelCollectionConstraintsDelegate(LevelCollection coll, bool showhidden, bool showempty, string whereparams, string levelordering);
}
