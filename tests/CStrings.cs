using System.Runtime.InteropServices;

// Makes and reads CStrings for the tests, with the text in the memory the CString stand-in uses.
internal static unsafe class CStrings
{
    internal static ATL.au* Make(string text)
    {
        ATL.au* str = (ATL.au*)NativeMemory.AllocZeroed((nuint)sizeof(ATL.au));
        str->m_str.m_pszData = (char*)Marshal.StringToHGlobalUni(text);
        return str;
    }

    internal static string Text(ATL.au* str)
    {
        return new string(Module1.GetCStringBuffer((ATL.cd*)str));
    }
}
