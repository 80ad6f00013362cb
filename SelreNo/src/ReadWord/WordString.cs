using RalraTra.SelreNo.Buffer;

namespace RalraTra.SelreNo.ReadWord
{
    /// <summary>
    /// Text in single quotes; its value is the text between them.
    /// </summary>
    public class WordString : WordBase
    {
        /// <summary>
        /// The parser is the one the word reads for; null for an element placed by hand.
        /// </summary>
        public WordString(SelreNoParser parser)
            : base("string", 2)
        {
        }

        internal override bool Read(string text, int pos, out int end, out FlatSubString value)
        {
            int close = pos < text.Length && text[pos] == '\'' ? text.IndexOf('\'', pos + 1) : -1;
            end = close + 1;
            value = new FlatSubString { From = pos + 1, To = close };
            return close > pos;
        }
    }
}
