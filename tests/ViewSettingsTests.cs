/*
 * Tests Module1's getters, setters and JSON loaders for the four view settings blocks, which are
 * fixed-size structs with no fields that Module1 reads and writes by byte offset. Each block
 * starts as default, is filled through the setters and is read back through the getters, so a test
 * passes only when each getter and setter pair use the same bytes. The Lock and ShowViewMark
 * accessors are overloads for whichever block pointer they are given. The load tests check that
 * each loader writes every field named in its JSON and leaves values that have no JSON field as
 * they were.
 */
using Xunit;

// Each block's values are set so that every one differs from its neighbours, so that a wrong
// offset or two values on one byte shows.
public unsafe class ViewSettingsTests
{
    [Fact]
    public void CassetteSettingsReadBackWhatWasSet()
    {
        CCassetteViewSettings settings = default;
        // 1234 and -5678 each need two bytes, and the second is negative, so a one-byte or
        // unsigned store would not read them back.
        Module1.SetTrussmarkVertPos(&settings, 1234);
        Module1.SetTrussmarkHorizPos(&settings, -5678);
        Module1.SetOADimension(&settings, true);
        Module1.SetDiagonalDimension(&settings, false);
        Module1.SetShowComponentDim(&settings, true);
        Module1.SetGroupSameLengthCompDims(&settings, false);
        Module1.SetCompDimsProgressive(&settings, true);
        // ShowViewMark and Lock have no field in CassetteViewSettings; they exist only in the
        // block.
        Module1.SetShowViewMark(&settings, false);
        Module1.SetLock(&settings, true);
        Assert.Equal(1234, Module1.GetTrussmarkVertPos(&settings));
        Assert.Equal(-5678, Module1.GetTrussmarkHorizPos(&settings));
        Assert.True(Module1.GetOADimension(&settings));
        Assert.False(Module1.GetDiagonalDimension(&settings));
        Assert.True(Module1.GetShowComponentDim(&settings));
        Assert.False(Module1.GetGroupSameLengthCompDims(&settings));
        Assert.True(Module1.GetCompDimsProgressive(&settings));
        Assert.False(Module1.GetShowViewMark(&settings));
        Assert.True(Module1.GetLock(&settings));
    }

    [Fact]
    public void ProfileSettingsReadBackWhatWasSet()
    {
        CProfileViewSettings settings = default;
        Module1.SetShowWidthDim(&settings, true);
        Module1.SetShowLengthDim(&settings, false);
        // Joists and rim boards have no field in ProfileViewSettings, so a JSON load cannot change
        // them.
        Module1.SetShowJoists(&settings, true);
        Module1.SetShowRimBoards(&settings, false);
        Module1.SetLock(&settings, true);
        Assert.True(Module1.GetShowWidthDim(&settings));
        Assert.False(Module1.GetShowLengthDim(&settings));
        Assert.True(Module1.GetShowJoists(&settings));
        Assert.False(Module1.GetShowRimBoards(&settings));
        Assert.True(Module1.GetLock(&settings));
    }

    [Fact]
    public void DeckingSettingsReadBackWhatWasSet()
    {
        CDeckingViewSettings settings = default;
        Module1.SetShowSheetDim(&settings, true);
        Module1.SetShowOverallDim(&settings, false);
        Module1.SetShowDiagonalDim(&settings, true);
        Module1.SetShowDeckingList(&settings, false);
        // The list type is a short; 2 is simply a value that differs from the 0 and 1 of the bools
        // next to it.
        Module1.SetDeckingListType(&settings, 2);
        Module1.SetShowTypeOfDecking(&settings, true);
        Module1.SetShowViewMark(&settings, false);
        Module1.SetLock(&settings, true);
        Assert.True(Module1.GetShowSheetDim(&settings));
        Assert.False(Module1.GetShowOverallDim(&settings));
        Assert.True(Module1.GetShowDiagonalDim(&settings));
        Assert.False(Module1.GetShowDeckingList(&settings));
        Assert.Equal(2, Module1.GetDeckingListType(&settings));
        Assert.True(Module1.GetShowTypeOfDecking(&settings));
        Assert.False(Module1.GetShowViewMark(&settings));
        Assert.True(Module1.GetLock(&settings));
    }

    [Fact]
    public void ThreeDLockReadsBackWhatWasSet()
    {
        C3DViewSettings settings = default;
        // C3DViewSettings holds only the lock; setting it back to false checks that the setter
        // clears the value as well as setting it.
        Module1.SetLock(&settings, true);
        Assert.True(Module1.GetLock(&settings));
        Module1.SetLock(&settings, false);
        Assert.False(Module1.GetLock(&settings));
    }

    // Before each load every value is set to the opposite of the JSON, so that a loaded value
    // shows it was written and an untouched one shows it was kept.
    [Fact]
    public void CassetteSettingsLoadFromJson()
    {
        CCassetteViewSettings settings = default;
        // Diagonal and grouping are set true so that the JSON's false must overwrite them; the
        // view mark and lock are set true to show whether the load kept them.
        Module1.SetDiagonalDimension(&settings, true);
        Module1.SetGroupSameLengthCompDims(&settings, true);
        Module1.SetShowViewMark(&settings, true);
        Module1.SetLock(&settings, true);
        // m_bShowJoistMarks is loaded with the others but has no getter here, so its value is not
        // checked.
        Module1.LoadCassetteViewSettings(&settings, CStrings.Make("{\"m_bShowJoistMarks\":true,\"m_nTrussmarkVertPos\":12,\"m_nTrussmarkHorizPos\":34,\"m_bOADimension\":true,\"m_bDiagonalDimension\":false,\"m_bShowComponentDim\":true,\"m_bGroupSameLengthCompDims\":false,\"m_bCompDimsProgressive\":true}"));
        Assert.Equal(12, Module1.GetTrussmarkVertPos(&settings));
        Assert.Equal(34, Module1.GetTrussmarkHorizPos(&settings));
        Assert.True(Module1.GetOADimension(&settings));
        Assert.False(Module1.GetDiagonalDimension(&settings));
        Assert.True(Module1.GetShowComponentDim(&settings));
        Assert.False(Module1.GetGroupSameLengthCompDims(&settings));
        Assert.True(Module1.GetCompDimsProgressive(&settings));
        // The view mark is still true because the load leaves values without a JSON field alone.
        Assert.True(Module1.GetShowViewMark(&settings));
        Assert.True(Module1.GetLock(&settings));
    }

    [Fact]
    public void ProfileSettingsLoadFromJson()
    {
        CProfileViewSettings settings = default;
        // Width is left false because the JSON sets it true, while length is set true so that the
        // JSON's false must overwrite it.
        Module1.SetShowLengthDim(&settings, true);
        Module1.SetShowJoists(&settings, true);
        Module1.SetShowRimBoards(&settings, true);
        Module1.SetLock(&settings, true);
        Module1.LoadProfileViewSettings(&settings, CStrings.Make("{\"m_bShowWidthDim\":true,\"m_bShowLengthDim\":false}"));
        Assert.True(Module1.GetShowWidthDim(&settings));
        Assert.False(Module1.GetShowLengthDim(&settings));
        // Joists and rim boards keep the true they were given before the load.
        Assert.True(Module1.GetShowJoists(&settings));
        Assert.True(Module1.GetShowRimBoards(&settings));
        Assert.True(Module1.GetLock(&settings));
    }

    [Fact]
    public void DeckingSettingsLoadFromJson()
    {
        CDeckingViewSettings settings = default;
        // The list type is left at its default before the load, so reading 3 shows that the JSON's
        // short was written.
        Module1.SetShowOverallDim(&settings, true);
        Module1.SetShowDeckingList(&settings, true);
        Module1.SetShowViewMark(&settings, true);
        Module1.SetLock(&settings, true);
        Module1.LoadDeckingViewSettings(&settings, CStrings.Make("{\"m_bShowSheetDim\":true,\"m_bShowOverallDim\":false,\"m_bShowDiagonalDim\":true,\"m_bShowDeckingList\":false,\"m_nDeckingListType\":3,\"m_bShowTypeOfDecking\":true}"));
        Assert.True(Module1.GetShowSheetDim(&settings));
        Assert.False(Module1.GetShowOverallDim(&settings));
        Assert.True(Module1.GetShowDiagonalDim(&settings));
        Assert.False(Module1.GetShowDeckingList(&settings));
        Assert.Equal(3, Module1.GetDeckingListType(&settings));
        Assert.True(Module1.GetShowTypeOfDecking(&settings));
        Assert.True(Module1.GetShowViewMark(&settings));
        Assert.True(Module1.GetLock(&settings));
    }

    [Fact]
    public void ThreeDSettingsLoadFromJson()
    {
        C3DViewSettings settings = default;
        // Nothing is set before this load, so a true read back can come only from the loaded
        // m_bLocked.
        Module1.Load3DViewSettings(&settings, CStrings.Make("{\"m_bLocked\":true}"));
        Assert.True(Module1.GetLock(&settings));
    }
}
