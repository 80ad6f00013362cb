/*
 * Serves a parser's reads from one fixed string: a search gives a pointer just past the match, and
 * substrings are cut at a pointer plus an optional offset.
 */
namespace RalraTra.SelreNo.Buffer
{
    /// <summary>
    /// A buffer over one string.
    /// </summary>
    public class FlatBuffer : ITextBuffer
    {
        private readonly string _text;

        public FlatBuffer(string text)
        {
            _text = text;
        }

        public int Length
        {
            get { return _text.Length; }
        }

        public FlatPointer GetIndexAfter(string find, FlatPointer start)
        {
            int i = _text.IndexOf(find, start.index, System.StringComparison.Ordinal);
            // A miss gives null, and a hit at 3 for "ab" gives index 5, just after the match.
            return i < 0 ? null : new FlatPointer { index = i + find.Length };
        }

        public string GetSubString(FlatPointer from, int length)
        {
            return _text.Substring(from.index, length);
        }

        public string GetSubString(FlatPointer from, int offset, int length)
        {
            return _text.Substring(from.index + offset, length);
        }
    }
}
