// COM class CorRuntimeHost of the Windows CLR host (mscoree.dll, CLSID from mscoree.idl), declared
// as its interop assembly declares it so that `new mscoree.CorRuntimeHost()` creates the COM object;
// its interface ICorRuntimeHost is declared in the library's namespace mscoree (ICorRuntimeHost.cs).
using System.Runtime.InteropServices;

namespace mscoree
{
    [ComImport]
    [Guid("CB2F6723-AB3A-11D2-9C40-00C04FA30A3E")]
    public class CorRuntimeHostClass
    {
    }

    [ComImport]
    [Guid("CB2F6722-AB3A-11D2-9C40-00C04FA30A3E")]
    [CoClass(typeof(CorRuntimeHostClass))]
    public interface CorRuntimeHost : ICorRuntimeHost
    {
    }
}
