using RalraTra.SelreNo.Buffer;

namespace RalraTra.SelreNo.ReadWord
{
    /// <summary>
    /// A letter, then letters, digits or '_'.
    /// </summary>
    public class WordIdentifier : WordBase
    {
        /// <summary>
        /// The parser is the one the word reads for; null for an element placed by hand.
        /// </summary>
        public WordIdentifier(string name, SelreNoParser parser)
            : base(name, 1)
        {
        }

        internal override bool Read(string text, int pos, out int end, out FlatSubString value)
        {
            end = pos;
            if (pos < text.Length && char.IsLetter(text[pos]))
                while (++end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_'))
                {
                }
            value = new FlatSubString { From = pos, To = end };
            return end > pos;
        }
    }
}
