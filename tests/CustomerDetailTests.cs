/*
 * Tests that customer details go into and come out of the CString array of a CCustomerDetail,
 * whether a detail is addressed by enumCustomerDetail value or by short index. They also cover how
 * the index is checked. Indexes 0 to 10 are accepted. An index outside that range gives false, and
 * an index inside the range but at or past the array's count throws ArgumentException.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class CustomerDetailTests
{
    // A CCustomerDetail pointed at count empty CStrings, as the program fills one.
    private static CCustomerDetail* MakeDetails(int count)
    {
        // The struct and the array are zeroed, so the header slot and every CString's text pointer
        // start out null.
        CCustomerDetail* details = (CCustomerDetail*)NativeMemory.AllocZeroed((nuint)sizeof(CCustomerDetail));
        details->m_pData = (ATL.CStringT*)NativeMemory.AllocZeroed((nuint)(count * sizeof(ATL.CStringT)));
        details->m_nSize = count;
        return details;
    }

    [Fact]
    public void DetailsSetByEnumAreReadByIndex()
    {
        CCustomerDetail* details = MakeDetails(11);
        Assert.True(Module1.SetCustomerDetail(details, (CCustomerDetail.enumCustomerDetail)0, CStrings.Make("Smith")));
        Assert.True(Module1.SetCustomerDetail(details, (CCustomerDetail.enumCustomerDetail)10, CStrings.Make("Leeds")));
        // A short index and an enum value reach the same slot: the 5 set here by index is read
        // back below by enum.
        Assert.True(Module1.SetCustomerDetail(details, (short)5, CStrings.Make("0113")));
        // One CString is reused for every read, and each read replaces its text.
        ATL.CStringT* read = CStrings.Make("");
        Assert.True(Module1.GetCustomerDetail(details, (short)0, read));
        Assert.Equal("Smith", CStrings.Text(read));
        Assert.True(Module1.GetCustomerDetail(details, (short)10, read));
        Assert.Equal("Leeds", CStrings.Text(read));
        Assert.True(Module1.GetCustomerDetail(details, (CCustomerDetail.enumCustomerDetail)5, read));
        Assert.Equal("0113", CStrings.Text(read));
        // These slots were never set and still have null text pointers, yet they read back as
        // empty text.
        for (short i = 1; i < 10; i++)
        {
            if (i != 5)
            {
                Assert.True(Module1.GetCustomerDetail(details, i, read));
                Assert.Equal("", CStrings.Text(read));
            }
        }
    }

    [Fact]
    public void DetailsOutsideTheRangeGiveFalseAndPastTheCountThrow()
    {
        CCustomerDetail* details = MakeDetails(3);
        ATL.CStringT* text = CStrings.Make("x");
        // 11 is outside the accepted range 0 to 10, so the call gives false rather than throwing,
        // even with only 3 elements.
        Assert.False(Module1.GetCustomerDetail(details, (short)11, text));
        Assert.False(Module1.SetCustomerDetail(details, (short)11, text));
        Assert.False(Module1.GetCustomerDetail(details, (CCustomerDetail.enumCustomerDetail)(-1), text));
        Assert.False(Module1.SetCustomerDetail(details, (CCustomerDetail.enumCustomerDetail)(-1), text));
        // 3 is inside the range but equals the array's count of 3, so the call throws instead of
        // returning false.
        Assert.Throws<ArgumentException>(() => Module1.GetCustomerDetail(details, (short)3, text));
        Assert.Throws<ArgumentException>(() => Module1.SetCustomerDetail(details, (short)3, text));
        Assert.Throws<ArgumentException>(() => Module1.GetCustomerDetail(details, (CCustomerDetail.enumCustomerDetail)10, text));
        Assert.Throws<ArgumentException>(() => Module1.SetCustomerDetail(details, (CCustomerDetail.enumCustomerDetail)10, text));
    }
}
