// Windows' GUID struct: 16 bytes, a 4-byte value, two 2-byte values and eight single bytes.
internal unsafe struct _GUID
{
    internal uint Data1;
    internal ushort Data2;
    internal ushort Data3;
    internal fixed byte Data4[8];
}
