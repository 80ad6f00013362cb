namespace RalraTra.SelreNo.Buffer
{
    /// <summary>
    /// The text that a parser reads, addressed by pointers.
    /// </summary>
    public interface ITextBuffer
    {
        int Length { get; }

        /// <summary>
        /// The pointer just after the next find at or after start, or null when there is none.
        /// </summary>
        FlatPointer GetIndexAfter(string find, FlatPointer start);

        string GetSubString(FlatPointer from, int length);

        /// <summary>
        /// The text of length characters that starts offset characters after from.
        /// </summary>
        string GetSubString(FlatPointer from, int offset, int length);
    }
}
