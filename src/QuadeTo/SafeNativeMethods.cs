/*
 * Imports Windows' StrCmpLogicalW, which compares Unicode strings and treats runs of digits as
 * numbers.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace QuadeTo
{
    [SuppressUnmanagedCodeSecurity]
    internal static class SafeNativeMethods
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);
    }
}
