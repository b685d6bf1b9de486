// Stand-in for ATL's CString and MFC's invalid-argument exception, which are native code that
// cannot be had here. A CString holds only the pointer to its null-terminated UTF-16 text, and
// that text lives in memory from Marshal.StringToHGlobalUni, which AssignCString frees when it
// gives a CString new text.
using System;
using System.Runtime.InteropServices;

namespace ATL
{
    // CSimpleStringT: the pointer to the text.
    internal unsafe struct CSimpleStringT
    {
        internal char* m_pszData;
    }

    // CStringT: derived from CSimpleStringT, so its text pointer is its first field.
    internal struct CStringT
    {
        internal CSimpleStringT m_str;
    }
}

internal unsafe partial class Module1
{
    // CString's =: dest gets its own copy of source's text, and its old text is freed.
    internal static void AssignCString(ATL.CStringT* dest, ATL.CStringT* source)
    {
        char* text = (char*)Marshal.StringToHGlobalUni(new string(GetCStringBuffer((ATL.CSimpleStringT*)source)));
        Marshal.FreeHGlobal((IntPtr)dest->m_str.m_pszData);
        dest->m_str.m_pszData = text;
    }

    internal static char* GetCStringBuffer(ATL.CSimpleStringT* str)
    {
        return str->m_pszData;
    }

    // MFC throws its invalid-argument exception here and never returns.
    internal static void AfxThrowInvalidArgException()
    {
        throw new ArgumentException("Invalid argument.");
    }
}
