// Stand-in for the program's licence check, which asks a licence key or server that cannot be
// had here: it always refuses. The one CCheckLicense of the process is made on the first call,
// with the int at offset 4 non-zero (not licensed) and all else zero.
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    private static CCheckLicense* s_pLicenseCheck;

    internal static CCheckLicense* GetLicenseCheck(bool bRecheck)
    {
        if (s_pLicenseCheck == null)
        {
            CCheckLicense* license = (CCheckLicense*)NativeMemory.AllocZeroed((nuint)sizeof(CCheckLicense));
            *(int*)((byte*)license + 4) = 1;
            s_pLicenseCheck = license;
        }
        return s_pLicenseCheck;
    }
}
