// Stand-in for the outside library PublicClassTools: only the member that VMeterTools calls.
using System;

namespace PublicClassTools
{
    public static class PublicCodeClass
    {
        // The byte that a two-digit hex text ("c3", "0A") names.
        public static Byte HexToByte(string hex)
        {
            return Convert.ToByte(hex, 16);
        }
    }
}
