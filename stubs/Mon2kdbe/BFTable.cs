// Stand-in for the COM type library of the Money S3 data engine (mon2kdbe, Windows COM, installed
// with Money S3), which no package provides. Only the types the Money S3 connector
// (Quaretix.InShop.MoneyConnectors) names besides the interface IBFTable8 it holds itself.
// Creating a BFTable asks COM for the engine: where Money S3 is not installed (or COM is
// missing, as under Mono) that fails, as with the original.
using System.Runtime.InteropServices;

namespace mon2kdbe
{
	[ComImport, Guid("68CD5660-6739-4842-9883-76F5F673850E")]
	public interface IBFTable { }

	[ComImport, Guid("68CD5661-6739-4842-9883-76F5F673850E")]
	public interface IBFTable2 { }

	[ComImport, Guid("68CD5662-6739-4842-9883-76F5F673850E")]
	public interface IBFTable3 { }

	[ComImport, Guid("68CD5663-6739-4842-9883-76F5F673850E")]
	public interface IBFTable4 { }

	[ComImport, Guid("68CD5664-6739-4842-9883-76F5F673850E")]
	public interface IBFTable5 { }

	[ComImport, Guid("68CD5665-6739-4842-9883-76F5F673850E")]
	public interface IBFTable6 { }

	[ComImport, Guid("68CD5666-6739-4842-9883-76F5F673850E")]
	public interface IBFTable7 { }

	/// <summary>The engine's table object; "new BFTable()" creates BFTableClass through COM.</summary>
	[ComImport, Guid("68CD566F-6739-4842-9883-76F5F673850E"), CoClass(typeof(BFTableClass))]
	public interface BFTable : IBFTable8 { }

	[ComImport, Guid("68CD5670-6739-4842-9883-76F5F673850E"), ClassInterface(ClassInterfaceType.None)]
	public class BFTableClass { }
}
