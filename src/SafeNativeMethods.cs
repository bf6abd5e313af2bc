/*
 * Exposes the Windows StrCmpLogicalW comparison, which orders digit runs inside strings by their
 * numeric value.
 */
using System.Security;
using System.Runtime.InteropServices;

namespace Sony.Vegas.Slideshow
{
    [SuppressUnmanagedCodeSecurity]
    static class SafeNativeMethods
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);
    }
}
