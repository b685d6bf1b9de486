using System.Runtime.InteropServices;

// A customer's details, held as MFC's CStringArray holds its strings: a pointer-size header
// slot, then the pointer to the CString elements (one per detail), then their count.
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct CCustomerDetail
{
    internal enum enumCustomerDetail
    {
    }

    private void* m_pHeader;
    internal ATL.CStringT* m_pData;
    internal int m_nSize;
}
