// Stand-in for the Matrix connection library, which cannot be had here. No Matrix is reachable,
// so it connects to nothing: it keeps the two states in two fields, false at start, that a caller
// may set.
namespace MatrixConnLib
{
    internal class MatrixConnection
    {
        internal static readonly MatrixConnection Instance = new MatrixConnection();

        internal bool m_bConnected;
        internal bool m_bOffline;

        internal bool GetConnected()
        {
            return m_bConnected;
        }

        internal bool GetOffline()
        {
            return m_bOffline;
        }
    }
}
