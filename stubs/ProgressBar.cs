// Stand-in for the program's progress window, which cannot be shown here: it keeps only what a
// copy sets, its range and its position.
internal struct CProgressBar
{
    internal int m_nRange;
    internal int m_nPos;
}
