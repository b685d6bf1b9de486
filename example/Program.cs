/*
 * Calls Module1 once for each of its main features and prints the results: the Matrix and licence
 * state, two customer details set and read back, cassette view settings loaded from a JSON string,
 * and, when two arguments are given, a folder copy with its progress and a count of the files in
 * the destination. MakeCString puts each text in HGlobal memory, which is the memory AssignCString
 * frees when it gives a CString new text.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

// Makes the program's calls into Module1: the Matrix and licence state, customer details,
// cassette view settings from JSON, and a folder copy from SOURCE to DEST.
internal static unsafe class Program
{
    // A CString holding text, in the memory the CString stand-in uses.
    private static ATL.CStringT* MakeCString(string text)
    {
        // The memory is zeroed, so the CString's text pointer is null until the next line sets it.
        ATL.CStringT* str = (ATL.CStringT*)NativeMemory.AllocZeroed((nuint)sizeof(ATL.CStringT));
        // The text is copied with a terminating null into HGlobal memory, which is what the
        // CString code later frees and replaces.
        str->m_str.m_pszData = (char*)Marshal.StringToHGlobalUni(text);
        return str;
    }

    private static void Main(string[] args)
    {
        Console.WriteLine("Matrix: connected {0}, offline {1}", Module1.IsMatrixConnected(), Module1.IsMatrixOffline());
        Console.WriteLine("Licence: licensed {0}, access level {1}, UK {2}, SA {3}", Module1.CLGetLicensed(), Module1.CLGetAccessLevel(), Module1.CLGetUKLicense(), Module1.CLGetSALicense());

        CCustomerDetail details = default;
        // The array holds 11 zeroed CStrings, all with null text pointers. m_nSize is the count
        // that an index must stay below, as the tests show with a throw at an index equal to the
        // count.
        details.m_pData = (ATL.CStringT*)NativeMemory.AllocZeroed((nuint)(11 * sizeof(ATL.CStringT)));
        details.m_nSize = 11;
        // A detail set by enum value is read back by short index below, and both reach the same
        // slot, so index 0 reads Smith and index 1 reads Leeds.
        Module1.SetCustomerDetail(&details, (CCustomerDetail.enumCustomerDetail)0, MakeCString("Smith"));
        Module1.SetCustomerDetail(&details, (CCustomerDetail.enumCustomerDetail)1, MakeCString("Leeds"));
        // The empty text gives detail a buffer of its own, and each read in the loop replaces it.
        ATL.CStringT* detail = MakeCString("");
        for (short i = 0; i < 2; i++)
        {
            Module1.GetCustomerDetail(&details, i, detail);
            // The cast to CSimpleStringT works because the text pointer is the first field of
            // CStringT.
            Console.WriteLine("Customer detail {0}: {1}", i, new string(Module1.GetCStringBuffer((ATL.CSimpleStringT*)detail)));
        }

        CCassetteViewSettings cassette = default;
        // The field names in the escaped JSON are those of CassetteViewSettings.
        Module1.LoadCassetteViewSettings(&cassette, MakeCString("{\"m_nTrussmarkVertPos\":12,\"m_nTrussmarkHorizPos\":34,\"m_bOADimension\":true,\"m_bShowComponentDim\":true}"));
        Console.WriteLine("Cassette: trussmark {0}, {1}; OA {2}, diagonal {3}, components {4}, grouped {5}, progressive {6}", Module1.GetTrussmarkVertPos(&cassette), Module1.GetTrussmarkHorizPos(&cassette), Module1.GetOADimension(&cassette), Module1.GetDiagonalDimension(&cassette), Module1.GetShowComponentDim(&cassette), Module1.GetGroupSameLengthCompDims(&cassette), Module1.GetCompDimsProgressive(&cassette));

        // Everything above runs whether or not arguments are given; only the copy needs both
        // SOURCE and DEST.
        if (args.Length < 2)
        {
            Console.WriteLine("To copy a folder: dotnet run --project example -- SOURCE DEST");
            return;
        }
        CProgressBar progress = default;
        // As the tests show, the third argument true also copies subfolders, and the fourth
        // argument false makes the copy return false and copy nothing when a file already exists
        // in DEST.
        bool copied = Module1.CopyDirectory(args[0], args[1], true, false, &progress, false);
        // CountFiles counts files at every depth of DEST, so the count includes any files that
        // were there before the copy.
        Console.WriteLine("Copy: {0}, progress {1} of {2}, files in DEST {3}", copied, progress.m_nPos, progress.m_nRange, Module1.CountFiles(new DirectoryInfo(args[1])));
    }
}
