/*
 * Helpers that let managed code read and write native-layout objects through raw pointers at fixed
 * byte offsets. Customer details are read from and written to a counted string array with bounds
 * checks, and a license check record is turned into an access level and flags. View settings flags
 * live at fixed offsets and can be filled from a JSON string. Folders are copied in a check pass
 * followed by a copy pass that share one file list and a progress bar, and can also be deleted or
 * counted. Small converters handle GUIDs, XML node text and loosely typed values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MatrixConnLib;
using Newtonsoft.Json;

internal unsafe partial class Module1
{
    /// <summary>
    /// Both connection queries just forward to the shared MatrixConnection instance, so every
    /// caller sees the same state.
    /// </summary>
    internal static bool IsMatrixConnected()
    {
        return MatrixConnection.Instance.GetConnected();
    }

    internal static bool IsMatrixOffline()
    {
        return MatrixConnection.Instance.GetOffline();
    }

    /// <summary>
    /// A missing node yields 0. Otherwise XmlConvert parses the text in XML number format
    /// regardless of culture: "1.5" gives 1.5, "INF" gives infinity, and "1,5" throws a
    /// FormatException.
    /// </summary>
    internal static double GetDoubleValue(XmlNode nodeValue)
    {
        double value = 0d;
        if (nodeValue != null)
        {
            value = XmlConvert.ToDouble(nodeValue.InnerText);
        }
        return value;
    }

    /// <summary>
    /// Null or text that is empty gives lDefault. Any other value goes through its ToString and
    /// Convert.ToInt32: "12" gives 12, while "3.5" or a true value ("True") throws a
    /// FormatException.
    /// </summary>
    internal static int ObjectToInt(object value, int lDefault)
    {
        int result = lDefault;
        if (value != null)
        {
            string text = value.ToString();
            if (!string.IsNullOrEmpty(text))
            {
                result = Convert.ToInt32(text);
            }
        }
        return result;
    }

    /// <summary>
    /// The cast to uint folds negatives into huge numbers, so one comparison admits only 0 to 10;
    /// -1 becomes 4294967295 and is rejected.
    /// </summary>
    internal static bool IsValidCustomerDetail(CCustomerDetail.enumCustomerDetail Detail)
    {
        return (uint)Detail <= 10u;
    }

    private static ATL.CStringT* GetCustomerDetailElement(CCustomerDetail* details, int index)
    {
        // The element address is the array pointer after the pointer-size header slot, plus one
        // CString per index; index 3 lands three CStrings past the start of the array.
        return *(ATL.CStringT**)((byte*)details + sizeof(nint)) + index;
    }

    private static int GetCustomerDetailCount(CCustomerDetail* details)
    {
        // The element count is read just after the array pointer.
        return *(int*)((byte*)details + 2 * sizeof(nint));
    }

    /// <summary>
    /// Returns false without throwing when Detail is outside 0 to 10. A valid Detail whose index is
    /// at or past the array's element count calls AfxThrowInvalidArgException instead. On success
    /// the stored string is copied into sDetailOut.
    /// </summary>
    internal static bool GetCustomerDetail(CCustomerDetail* details, CCustomerDetail.enumCustomerDetail Detail, ATL.CStringT* sDetailOut)
    {
        bool found = false;
        if (IsValidCustomerDetail(Detail))
        {
            int index = (short)Detail;
            if (index >= 0 && index < GetCustomerDetailCount(details))
            {
                AssignCString(sDetailOut, GetCustomerDetailElement(details, index));
                found = true;
            }
            else
            {
                AfxThrowInvalidArgException();
            }
        }
        return found;
    }

    /// <summary>
    /// Same rules as the enum overload, keyed by a raw index. Index 11 or -1 returns false quietly;
    /// index 5 with a count of 5 reaches AfxThrowInvalidArgException.
    /// </summary>
    internal static bool GetCustomerDetail(CCustomerDetail* details, short iIndex0Based, ATL.CStringT* sDetailOut)
    {
        bool found = false;
        if (iIndex0Based >= 0 && iIndex0Based <= 10)
        {
            if (iIndex0Based < GetCustomerDetailCount(details))
            {
                AssignCString(sDetailOut, GetCustomerDetailElement(details, iIndex0Based));
                found = true;
            }
            else
            {
                AfxThrowInvalidArgException();
            }
        }
        return found;
    }

    /// <summary>
    /// Mirror of the getter: the array element is assigned from sDetail. An index that is in range
    /// but not below the count calls AfxThrowInvalidArgException, and one outside 0 to 10 just
    /// returns false.
    /// </summary>
    internal static bool SetCustomerDetail(CCustomerDetail* details, CCustomerDetail.enumCustomerDetail Detail, ATL.CStringT* sDetail)
    {
        bool stored = false;
        if (IsValidCustomerDetail(Detail))
        {
            int index = (short)Detail;
            if (index >= 0 && index < GetCustomerDetailCount(details))
            {
                AssignCString(GetCustomerDetailElement(details, index), sDetail);
                stored = true;
            }
            else
            {
                AfxThrowInvalidArgException();
            }
        }
        return stored;
    }

    internal static bool SetCustomerDetail(CCustomerDetail* details, short iIndex0Based, ATL.CStringT* sDetail)
    {
        bool stored = false;
        if (iIndex0Based >= 0 && iIndex0Based <= 10)
        {
            if (iIndex0Based < GetCustomerDetailCount(details))
            {
                AssignCString(GetCustomerDetailElement(details, iIndex0Based), sDetail);
                stored = true;
            }
            else
            {
                AfxThrowInvalidArgException();
            }
        }
        return stored;
    }

    /// <summary>
    /// The byte at offset 48 chooses between the two level pairs, and offsets 49 and 50 pick the
    /// lower level of the pair.
    /// </summary>
    internal static int GetAccessLevel(CCheckLicense* license)
    {
        byte* data = (byte*)license;
        // A record counts as restricted only when byte 49 is set and byte 50 is clear; with byte
        // 50 set the full level applies.
        bool restricted = data[49] != 0 && data[50] == 0;
        if (data[48] != 0)
        {
            // Example: bytes 48, 49 and 50 holding 1, 1 and 0 give 9401; holding 0, 1 and 1 gives
            // 7999.
            return restricted ? 9401 : 9500;
        }
        return restricted ? 7101 : 7999;
    }

    /// <summary>
    /// These license queries all read the record returned by GetLicenseCheck(false). CLGetUKLicense
    /// and CLGetSALicense test the same byte at offset 48, so exactly one of them is true.
    /// </summary>
    internal static int CLGetAccessLevel()
    {
        return GetAccessLevel(GetLicenseCheck(false));
    }

    internal static bool CLGetUKLicense()
    {
        return *((byte*)GetLicenseCheck(false) + 48) == 0;
    }

    internal static bool CLGetSALicense()
    {
        return *((byte*)GetLicenseCheck(false) + 48) != 0;
    }

    /// <summary>
    /// The record counts as licensed when the int at offset 4 is zero; any nonzero value there
    /// means not licensed.
    /// </summary>
    internal static bool CLGetLicensed()
    {
        return *(int*)((byte*)GetLicenseCheck(false) + 4) == 0;
    }

    /// <summary>
    /// Cassette settings hold two shorts at offsets 6 and 8 and one-byte flags at 10 to 16. A
    /// getter treats any nonzero byte as true, and a setter writes the bool straight into that
    /// byte.
    /// </summary>
    internal static short GetTrussmarkVertPos(CCassetteViewSettings* settings)
    {
        return *(short*)((byte*)settings + 6);
    }

    internal static void SetTrussmarkVertPos(CCassetteViewSettings* settings, short nTrussmarkPos)
    {
        *(short*)((byte*)settings + 6) = nTrussmarkPos;
    }

    internal static short GetTrussmarkHorizPos(CCassetteViewSettings* settings)
    {
        return *(short*)((byte*)settings + 8);
    }

    internal static void SetTrussmarkHorizPos(CCassetteViewSettings* settings, short nTrussmarkPos)
    {
        *(short*)((byte*)settings + 8) = nTrussmarkPos;
    }

    internal static bool GetOADimension(CCassetteViewSettings* settings)
    {
        return *((byte*)settings + 10) != 0;
    }

    internal static void SetOADimension(CCassetteViewSettings* settings, bool bOADimension)
    {
        *(bool*)((byte*)settings + 10) = bOADimension;
    }

    internal static bool GetDiagonalDimension(CCassetteViewSettings* settings)
    {
        return *((byte*)settings + 11) != 0;
    }

    internal static void SetDiagonalDimension(CCassetteViewSettings* settings, bool bDiagonalDimension)
    {
        *(bool*)((byte*)settings + 11) = bDiagonalDimension;
    }

    internal static bool GetShowComponentDim(CCassetteViewSettings* settings)
    {
        return *((byte*)settings + 12) != 0;
    }

    internal static void SetShowComponentDim(CCassetteViewSettings* settings, bool bShowComponentDim)
    {
        *(bool*)((byte*)settings + 12) = bShowComponentDim;
    }

    internal static bool GetGroupSameLengthCompDims(CCassetteViewSettings* settings)
    {
        return *((byte*)settings + 13) != 0;
    }

    internal static void SetGroupSameLengthCompDims(CCassetteViewSettings* settings, bool bGroupSameLengthCompDims)
    {
        *(bool*)((byte*)settings + 13) = bGroupSameLengthCompDims;
    }

    internal static bool GetCompDimsProgressive(CCassetteViewSettings* settings)
    {
        return *((byte*)settings + 14) != 0;
    }

    internal static void SetCompDimsProgressive(CCassetteViewSettings* settings, bool bCompDimsProgressive)
    {
        *(bool*)((byte*)settings + 14) = bCompDimsProgressive;
    }

    internal static bool GetShowViewMark(CCassetteViewSettings* settings)
    {
        return *((byte*)settings + 15) != 0;
    }

    internal static void SetShowViewMark(CCassetteViewSettings* settings, bool bShowViewMark)
    {
        *(bool*)((byte*)settings + 15) = bShowViewMark;
    }

    /// <summary>
    /// The cassette lock flag sits at offset 16, the last of the cassette offsets used here.
    /// </summary>
    internal static bool GetLock(CCassetteViewSettings* settings)
    {
        return *((byte*)settings + 16) != 0;
    }

    internal static void SetLock(CCassetteViewSettings* settings, bool bLock)
    {
        *(bool*)((byte*)settings + 16) = bLock;
    }

    /// <summary>
    /// Profile settings keep width at offset 4, length at 5, joists at 6, rim boards at 7 and lock
    /// at 8, so the length getter reads one byte past the width flag.
    /// </summary>
    internal static bool GetShowLengthDim(CProfileViewSettings* settings)
    {
        return *((byte*)settings + 5) != 0;
    }

    internal static void SetShowLengthDim(CProfileViewSettings* settings, bool bShowLengthDim)
    {
        *(bool*)((byte*)settings + 5) = bShowLengthDim;
    }

    internal static bool GetShowWidthDim(CProfileViewSettings* settings)
    {
        return *((byte*)settings + 4) != 0;
    }

    internal static void SetShowWidthDim(CProfileViewSettings* settings, bool bShowWidthDim)
    {
        *(bool*)((byte*)settings + 4) = bShowWidthDim;
    }

    internal static bool GetShowJoists(CProfileViewSettings* settings)
    {
        return *((byte*)settings + 6) != 0;
    }

    internal static void SetShowJoists(CProfileViewSettings* settings, bool bShowJoists)
    {
        *(bool*)((byte*)settings + 6) = bShowJoists;
    }

    internal static bool GetShowRimBoards(CProfileViewSettings* settings)
    {
        return *((byte*)settings + 7) != 0;
    }

    internal static void SetShowRimBoards(CProfileViewSettings* settings, bool bShowRimBoards)
    {
        *(bool*)((byte*)settings + 7) = bShowRimBoards;
    }

    internal static bool GetLock(CProfileViewSettings* settings)
    {
        return *((byte*)settings + 8) != 0;
    }

    internal static void SetLock(CProfileViewSettings* settings, bool bLock)
    {
        *(bool*)((byte*)settings + 8) = bLock;
    }

    /// <summary>
    /// Decking settings use one-byte flags at offsets 4 to 7, a short list type at 8 and 9, and
    /// further flags at 10, 11 and 12.
    /// </summary>
    internal static bool GetShowSheetDim(CDeckingViewSettings* settings)
    {
        return *((byte*)settings + 4) != 0;
    }

    internal static bool GetShowOverallDim(CDeckingViewSettings* settings)
    {
        return *((byte*)settings + 5) != 0;
    }

    internal static bool GetShowDiagonalDim(CDeckingViewSettings* settings)
    {
        return *((byte*)settings + 6) != 0;
    }

    internal static bool GetShowDeckingList(CDeckingViewSettings* settings)
    {
        return *((byte*)settings + 7) != 0;
    }

    /// <summary>
    /// The list type is read as a raw short with no range check, and its setter stores any value it
    /// is given.
    /// </summary>
    internal static short GetDeckingListType(CDeckingViewSettings* settings)
    {
        return *(short*)((byte*)settings + 8);
    }

    internal static bool GetShowTypeOfDecking(CDeckingViewSettings* settings)
    {
        return *((byte*)settings + 10) != 0;
    }

    internal static void SetShowSheetDim(CDeckingViewSettings* settings, bool bShowSheetDim)
    {
        *(bool*)((byte*)settings + 4) = bShowSheetDim;
    }

    internal static void SetShowOverallDim(CDeckingViewSettings* settings, bool bShowOverallDim)
    {
        *(bool*)((byte*)settings + 5) = bShowOverallDim;
    }

    internal static void SetShowDiagonalDim(CDeckingViewSettings* settings, bool bShowDiagonalDim)
    {
        *(bool*)((byte*)settings + 6) = bShowDiagonalDim;
    }

    internal static void SetShowDeckingList(CDeckingViewSettings* settings, bool bShowDeckingList)
    {
        *(bool*)((byte*)settings + 7) = bShowDeckingList;
    }

    internal static void SetDeckingListType(CDeckingViewSettings* settings, short nDeckingListType)
    {
        *(short*)((byte*)settings + 8) = nDeckingListType;
    }

    internal static void SetShowTypeOfDecking(CDeckingViewSettings* settings, bool bShowTypeOfDecking)
    {
        *(bool*)((byte*)settings + 10) = bShowTypeOfDecking;
    }

    internal static bool GetShowViewMark(CDeckingViewSettings* settings)
    {
        return *((byte*)settings + 11) != 0;
    }

    internal static void SetShowViewMark(CDeckingViewSettings* settings, bool bShowViewMark)
    {
        *(bool*)((byte*)settings + 11) = bShowViewMark;
    }

    internal static bool GetLock(CDeckingViewSettings* settings)
    {
        return *((byte*)settings + 12) != 0;
    }

    internal static void SetLock(CDeckingViewSettings* settings, bool bLock)
    {
        *(bool*)((byte*)settings + 12) = bLock;
    }

    /// <summary>
    /// 3D settings hold only the lock flag, at offset 4.
    /// </summary>
    internal static bool GetLock(C3DViewSettings* settings)
    {
        return *((byte*)settings + 4) != 0;
    }

    internal static void SetLock(C3DViewSettings* settings, bool bLock)
    {
        *(bool*)((byte*)settings + 4) = bLock;
    }

    /// <summary>
    /// The native CString's text is made into a managed string and deserialized with Json.NET, then
    /// each value is written to its offset. Offset 4 takes m_bShowJoistMarks, and the view mark and
    /// lock bytes at 15 and 16 are left as they were.
    /// </summary>
    internal static void LoadCassetteViewSettings(CCassetteViewSettings* settings, ATL.CStringT* jsonSettings)
    {
        CassetteViewSettings values = JsonConvert.DeserializeObject<CassetteViewSettings>(new string(GetCStringBuffer((ATL.CSimpleStringT*)jsonSettings)));
        byte* data = (byte*)settings;
        *(bool*)(data + 4) = values.m_bShowJoistMarks;
        *(short*)(data + 6) = values.m_nTrussmarkVertPos;
        *(short*)(data + 8) = values.m_nTrussmarkHorizPos;
        *(bool*)(data + 10) = values.m_bOADimension;
        *(bool*)(data + 11) = values.m_bDiagonalDimension;
        *(bool*)(data + 12) = values.m_bShowComponentDim;
        *(bool*)(data + 13) = values.m_bGroupSameLengthCompDims;
        *(bool*)(data + 14) = values.m_bCompDimsProgressive;
    }

    /// <summary>
    /// Only the width and length flags at offsets 4 and 5 are loaded; joists, rim boards and lock
    /// keep their current bytes.
    /// </summary>
    internal static void LoadProfileViewSettings(CProfileViewSettings* settings, ATL.CStringT* jsonSettings)
    {
        ProfileViewSettings values = JsonConvert.DeserializeObject<ProfileViewSettings>(new string(GetCStringBuffer((ATL.CSimpleStringT*)jsonSettings)));
        byte* data = (byte*)settings;
        *(bool*)(data + 4) = values.m_bShowWidthDim;
        *(bool*)(data + 5) = values.m_bShowLengthDim;
    }

    /// <summary>
    /// Offsets 4 to 10 are overwritten from the JSON, while the view mark at 11 and the lock at 12
    /// are left unchanged.
    /// </summary>
    internal static void LoadDeckingViewSettings(CDeckingViewSettings* settings, ATL.CStringT* jsonSettings)
    {
        DeckingViewSettings values = JsonConvert.DeserializeObject<DeckingViewSettings>(new string(GetCStringBuffer((ATL.CSimpleStringT*)jsonSettings)));
        byte* data = (byte*)settings;
        *(bool*)(data + 4) = values.m_bShowSheetDim;
        *(bool*)(data + 5) = values.m_bShowOverallDim;
        *(bool*)(data + 6) = values.m_bShowDiagonalDim;
        *(bool*)(data + 7) = values.m_bShowDeckingList;
        *(short*)(data + 8) = values.m_nDeckingListType;
        *(bool*)(data + 10) = values.m_bShowTypeOfDecking;
    }

    /// <summary>
    /// The JSON field m_bLocked lands on the same byte that GetLock and SetLock use for 3D
    /// settings.
    /// </summary>
    internal static void Load3DViewSettings(C3DViewSettings* settings, ATL.CStringT* jsonSettings)
    {
        ThreeDViewSettings values = JsonConvert.DeserializeObject<ThreeDViewSettings>(new string(GetCStringBuffer((ATL.CSimpleStringT*)jsonSettings)));
        *(bool*)((byte*)settings + 4) = values.m_bLocked;
    }

    /// <summary>
    /// The file list filled by the check pass is what the copy pass copies. The two passes must run
    /// in this order, and a failed check returns false before any folder or file is created.
    /// </summary>
    internal static bool CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs, bool overWriteExisting, CProgressBar* progress, bool bPull)
    {
        List<string> files = new List<string>();
        if (DirectoryCopy(sourceDirName, destDirName, copySubDirs, overWriteExisting, progress, true, files, bPull))
        {
            return DirectoryCopy(sourceDirName, destDirName, copySubDirs, overWriteExisting, progress, false, files, bPull);
        }
        return false;
    }

    private static bool DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool overWriteExisting, CProgressBar* progress, bool bCheckOnly, List<string> files, bool bPull)
    {
        DirectoryInfo directory = new DirectoryInfo(sourceDirName);
        if (!directory.Exists)
        {
            throw new DirectoryNotFoundException(string.Concat("Source directory does not exist or could not be found: ", sourceDirName));
        }
        if (bCheckOnly)
        {
            // The check pass copies nothing: it lists every file to copy and sets the progress
            // range to their number; a file that would land on an existing one without leave to
            // overwrite stops the whole copy.
            SearchOption depth = copySubDirs ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            FileInfo[] sourceFiles = directory.GetFiles("*", depth);
            for (int i = 0; i < sourceFiles.Length; i++)
            {
                // The destination path keeps the file's place below the source: with source "src"
                // and file "src/sub/x.txt", the test is for "dest/sub/x.txt".
                if (!overWriteExisting && File.Exists(Path.Combine(destDirName, Path.GetRelativePath(sourceDirName, sourceFiles[i].FullName))))
                {
                    return false;
                }
                files.Add(sourceFiles[i].FullName);
            }
            // Setting the range to the file count lets the copy pass move the position one step
            // per file.
            progress->m_nRange = files.Count;
            return true;
        }
        // The copy pass makes the destination folders, then copies the listed files, one progress
        // step each.
        Directory.CreateDirectory(destDirName);
        if (copySubDirs)
        {
            // Every source subfolder is recreated, including empty ones; CreateDirectory makes
            // missing parents and does nothing for folders that already exist.
            DirectoryInfo[] subDirectories = directory.GetDirectories("*", SearchOption.AllDirectories);
            for (int i = 0; i < subDirectories.Length; i++)
            {
                Directory.CreateDirectory(Path.Combine(destDirName, Path.GetRelativePath(sourceDirName, subDirectories[i].FullName)));
            }
        }
        for (int i = 0; i < files.Count; i++)
        {
            // Files are copied in the order the check pass listed them. Without overwrite, a file
            // that appeared at the destination since the check makes File.Copy throw an
            // IOException.
            File.Copy(files[i], Path.Combine(destDirName, Path.GetRelativePath(sourceDirName, files[i])), overWriteExisting);
            progress->m_nPos++;
        }
        return true;
    }

    internal static void DeleteSourceDirectory(string sourceFileName, bool bIncludeSubFolders)
    {
        // Only the folder part of the given path is used, so a file path names its own folder.
        string directoryName = Path.GetDirectoryName(sourceFileName);
        // A path with no folder part, such as a root, makes GetDirectoryName return null, and
        // DirectoryInfo then throws. A folder path without a trailing separator names its parent:
        // "a/b" gives "a".
        DirectoryInfo directory = new DirectoryInfo(directoryName);
        if (!directory.Exists)
        {
            throw new DirectoryNotFoundException(string.Concat("Source directory does not exist or could not be found: ", directoryName));
        }
        // With bIncludeSubFolders every file and subfolder goes; without it only the folder's own
        // files go, its subfolders are kept, and the folder itself goes once nothing is left in it.
        if (bIncludeSubFolders)
        {
            directory.Delete(true);
            return;
        }
        FileInfo[] files = directory.GetFiles();
        for (int i = 0; i < files.Length; i++)
        {
            files[i].Delete();
        }
        if (directory.GetDirectories().Length == 0)
        {
            directory.Delete(false);
        }
    }

    /// <summary>
    /// Adds this folder's own files to the counts returned for each subfolder. Example: two files
    /// here plus a subfolder holding three gives 5.
    /// </summary>
    internal static int CountFiles(DirectoryInfo dir)
    {
        int count = dir.GetFiles().Length;
        DirectoryInfo[] subDirectories = dir.GetDirectories();
        for (int i = 0; i < subDirectories.Length; i++)
        {
            count += CountFiles(subDirectories[i]);
        }
        return count;
    }

    /// <summary>
    /// Reads the native GUID layout: a uint at offset 0, ushorts at 4 and 6, and eight single bytes
    /// from 8 to 15. These are passed in the order the Guid constructor takes them, using this
    /// machine's byte order for the first three fields.
    /// </summary>
    internal static Guid ToGuid(_GUID* guid)
    {
        byte* data = (byte*)guid;
        return new Guid(*(uint*)data, *(ushort*)(data + 4), *(ushort*)(data + 6), data[8], data[9], data[10], data[11], data[12], data[13], data[14], data[15]);
    }
}
