namespace NativeWrappers
{
    /// <summary>
    /// The levels of the page that a result is read at.
    /// </summary>
    internal enum Query
    {
        /// <summary>
        /// These values are passed to the engine as its iterator levels, so they must keep these
        /// numbers.
        /// </summary>
        Block = 0,
        Paragraph = 1,
        Line = 2,
        Word = 3,
        Symbol = 4,
    }
}
