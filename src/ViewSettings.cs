using System.Runtime.InteropServices;

// The program's native view settings blocks; Module1 reads and writes them by byte offset.
[StructLayout(LayoutKind.Sequential, Size = 17)]
internal struct CCassetteViewSettings
{
}

[StructLayout(LayoutKind.Sequential, Size = 9)]
internal struct CProfileViewSettings
{
}

[StructLayout(LayoutKind.Sequential, Size = 13)]
internal struct CDeckingViewSettings
{
}

[StructLayout(LayoutKind.Sequential, Size = 5)]
internal struct C3DViewSettings
{
}

// The JSON shape of each view's settings, filled by Newtonsoft.Json from fields of these names.
internal class CassetteViewSettings
{
    public bool m_bShowJoistMarks;
    public short m_nTrussmarkVertPos;
    public short m_nTrussmarkHorizPos;
    public bool m_bOADimension;
    public bool m_bDiagonalDimension;
    public bool m_bShowComponentDim;
    public bool m_bGroupSameLengthCompDims;
    public bool m_bCompDimsProgressive;
}

internal class ProfileViewSettings
{
    public bool m_bShowWidthDim;
    public bool m_bShowLengthDim;
}

internal class DeckingViewSettings
{
    public bool m_bShowSheetDim;
    public bool m_bShowOverallDim;
    public bool m_bShowDiagonalDim;
    public bool m_bShowDeckingList;
    public short m_nDeckingListType;
    public bool m_bShowTypeOfDecking;
}

internal class ThreeDViewSettings
{
    public bool m_bLocked;
}
