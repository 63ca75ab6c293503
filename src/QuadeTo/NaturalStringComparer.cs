/*
 * Orders strings for sorting by passing each pair to StrCmpLogicalW.
 */
using System.Collections.Generic;

namespace QuadeTo
{
    public sealed class NaturalStringComparer : IComparer<string>
    {
        public int Compare(string a, string b)
        {
            return SafeNativeMethods.StrCmpLogicalW(a, b);
        }
    }
}
