using RalraTra.SelreNo.Buffer;

namespace RalraTra.SelreNo.ReadWord
{
    /// <summary>
    /// A word that a parser reads from the text, and the colour its elements show in.
    /// </summary>
    public abstract class WordBase
    {
        protected WordBase(string name, byte color)
        {
            Name = name;
            Color = color;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Index into the editor's colours.
        /// </summary>
        public byte Color { get; set; }

        /// <summary>
        /// Reads the word that starts at pos: gives the index after it and the span of its value.
        /// </summary>
        internal abstract bool Read(string text, int pos, out int end, out FlatSubString value);
    }
}
