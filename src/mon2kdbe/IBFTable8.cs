/*
 * Declares a COM interface through which .NET code calls a table object by dispatch IDs. It
 * inherits the earlier IBFTable interfaces and lists members for opening and closing, moving
 * through records with an EOF flag, reading and writing columns by name, appending, locking
 * records, listing columns by index and seeking on two values.
 */
namespace mon2kdbe
{
   using System;
   using System.Runtime.CompilerServices;
   using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier, Guid("68CD566F-6739-4842-9883-76F5F673850E")]
    public interface IBFTable8 : IBFTable7, IBFTable6, IBFTable5, IBFTable4, IBFTable3, IBFTable2, IBFTable
   {
      [DispId(2)]
      int Open([In,MarshalAs(UnmanagedType.Struct),Optional] object Source);
      [DispId(3)]
      void Close();
      bool EOF { [DispId(5)] get; }
      [DispId(7)]
      int Top();
      [DispId(11)]
      int Next();
      [DispId(15)]
      int Update();
      /// <summary>
      /// The string indexer is exposed to COM under the name Value and uses one dispatch ID for
      /// both get and set.
      /// </summary>
      [IndexerName("Value")]
      object this[[MarshalAs(UnmanagedType.BStr), In] string Index] { [return: MarshalAs(UnmanagedType.Struct)] [DispId(17)] get; [DispId(17)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
      [DispId(24)]
      void Append();
      [DispId(28)]
      int LockRec();
      [DispId(29)]
      int UnlockRec();
      int ColCount { [DispId(48)] get; }
      [return: MarshalAs(UnmanagedType.BStr)]
      [SpecialName, DispId(49)]
      string get_ColName([In] int Index);
      [DispId(52)]
      int MultiSeek2([In,MarshalAs(UnmanagedType.Struct)] object Value1, [In,MarshalAs(UnmanagedType.Struct)] object Value2);
   }
}
