/*
 * Declares the COM interface identified by its GUID for walking app domains: EnumDomains opens a
 * handle, NextDomain returns each domain as IUnknown, and CloseEnum releases the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace mscoree {
    // http://msdn.microsoft.com/en-us/library/dd286098.aspx
    [Guid("CB2F6722-AB3A-11D2-9C40-00C04FA30A3E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface ICorRuntimeHost {
        void EnumDomains(out IntPtr hEnum);

        void NextDomain(
            [In] IntPtr hEnum, 
            [MarshalAs(UnmanagedType.IUnknown)] out Object pAppDomain);

        void CloseEnum([In] IntPtr hEnum);
    }
}
