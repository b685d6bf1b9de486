using System.Runtime.InteropServices;

// Makes and reads CStrings for the tests, with the text in the memory the CString stand-in uses.
internal static unsafe class CStrings
{
    internal static ATL.CStringT* Make(string text)
    {
        ATL.CStringT* str = (ATL.CStringT*)NativeMemory.AllocZeroed((nuint)sizeof(ATL.CStringT));
        str->m_str.m_pszData = (char*)Marshal.StringToHGlobalUni(text);
        return str;
    }

    internal static string Text(ATL.CStringT* str)
    {
        return new string(Module1.GetCStringBuffer((ATL.CSimpleStringT*)str));
    }
}
