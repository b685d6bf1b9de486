/*
 * Tests the licence readings against a check that always refuses, and how GetAccessLevel maps
 * bytes 48 to 50 of a CCheckLicense.
 */
using Xunit;

public unsafe class LicenseTests
{
    [Fact]
    public void TheLicenceCheckRefuses()
    {
        Assert.False(Module1.CLGetLicensed());
        Assert.True(Module1.CLGetUKLicense());
        Assert.False(Module1.CLGetSALicense());
        Assert.Equal(7999, Module1.CLGetAccessLevel());
    }

    [Fact]
    public void AccessLevelFollowsBytes48To50()
    {
        // The block is zeroed on the stack, so only the bytes set below are non-zero.
        CCheckLicense license = default;
        byte* data = (byte*)&license;
        data[48] = 1;
        data[49] = 1;
        Assert.Equal(9401, Module1.GetAccessLevel(&license));
        data[50] = 1;
        Assert.Equal(9500, Module1.GetAccessLevel(&license));
        data[48] = 0;
        Assert.Equal(7999, Module1.GetAccessLevel(&license));
        data[50] = 0;
        Assert.Equal(7101, Module1.GetAccessLevel(&license));
    }
}
