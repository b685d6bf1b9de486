/*
 * Tests Module1's conversions and the Matrix state it reports. They check that the connected and
 * offline flags follow the shared MatrixConnection instance, that GetDoubleValue reads an XML
 * number the same way in any culture and gives 0 for a null node, that ObjectToInt takes both text
 * and numbers and falls back to its default, and that ToGuid keeps all the bytes of a native GUID.
 * Tests that depend on shared state set that state themselves before they assert.
 */
using System;
using System.Globalization;
using System.Xml;
using MatrixConnLib;
using Xunit;

public class ConversionTests
{
    [Fact]
    public void MatrixStateFollowsTheConnection()
    {
        // The instance is shared by the whole process, so both flags are set here rather than
        // assumed to be at their false start.
        MatrixConnection.Instance.m_bConnected = true;
        MatrixConnection.Instance.m_bOffline = false;
        Assert.True(Module1.IsMatrixConnected());
        Assert.False(Module1.IsMatrixOffline());
        MatrixConnection.Instance.m_bConnected = false;
        MatrixConnection.Instance.m_bOffline = true;
        Assert.False(Module1.IsMatrixConnected());
        Assert.True(Module1.IsMatrixOffline());
    }

    [Fact]
    public void GetDoubleValueReadsTheXmlNumberWhateverTheCulture()
    {
        CultureInfo saved = CultureInfo.CurrentCulture;
        // Cloning the invariant culture keeps everything else fixed and changes only the decimal
        // separator, so a parse that used the current culture would not give 1.5.
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = comma;
        try
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml("<value>1.5</value>");
            Assert.Equal(1.5, Module1.GetDoubleValue(document.DocumentElement));
        }
        finally
        {
            // The culture is restored in finally so that a failing assert does not leave later
            // tests running in the comma culture.
            CultureInfo.CurrentCulture = saved;
        }
    }

    [Fact]
    public void GetDoubleValueGivesZeroForNoNodeAndThrowsOnText()
    {
        XmlDocument document = new XmlDocument();
        document.LoadXml("<value>abc</value>");
        // A null node gives 0, but text that is not a number throws FormatException.
        Assert.Equal(0d, Module1.GetDoubleValue(null));
        Assert.Throws<FormatException>(() => Module1.GetDoubleValue(document.DocumentElement));
    }

    [Fact]
    public void ObjectToIntReadsTextAndNumbers()
    {
        Assert.Equal(42, Module1.ObjectToInt("42", 7));
        Assert.Equal(42, Module1.ObjectToInt(42, 7));
    }

    [Fact]
    public void ObjectToIntGivesTheDefaultForNothingAndThrowsOnFractions()
    {
        Assert.Equal(7, Module1.ObjectToInt(null, 7));
        // An empty string is treated like null and gives the default 7.
        Assert.Equal(7, Module1.ObjectToInt("", 7));
        // A fraction is neither rounded nor cut off: it throws.
        Assert.Throws<FormatException>(() => Module1.ObjectToInt("4.2", 7));
    }

    [Fact]
    public unsafe void ToGuidKeepsTheSixteenBytes()
    {
        _GUID native = default;
        native.Data1 = 0x01234567;
        native.Data2 = 0x89AB;
        native.Data3 = 0xCDEF;
        for (int i = 0; i < 8; i++)
        {
            native.Data4[i] = (byte)(i + 1);
        }
        // Guid's constructor takes the same three values and eight bytes in the same order, so
        // equality shows that each field landed in its place.
        Guid expected = new Guid(0x01234567, 0x89AB, 0xCDEF, 1, 2, 3, 4, 5, 6, 7, 8);
        Assert.Equal(expected, Module1.ToGuid(&native));
    }
}
