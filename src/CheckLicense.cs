using System.Runtime.InteropServices;

// The result of the program's licence check; Module1 reads it by byte offset: the int at offset
// 4 (0 when licensed) and bytes 48 to 50.
[StructLayout(LayoutKind.Sequential, Size = 51)]
internal struct CCheckLicense
{
}
