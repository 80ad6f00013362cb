using System.Collections.Generic;
using RalraTra.SelreNo.Buffer;
using RalraTra.SelreNo.ReadWord;

namespace RalraTra.SelreNo
{
    /// <summary>
    /// One element read: a word with its value, or a rule that holds what it read and has no
    /// value of its own.
    /// </summary>
    public class CodeElement
    {
        private readonly ITextBuffer _buffer;

        /// <summary>
        /// An element of the word that read the value.
        /// </summary>
        public CodeElement(ITextBuffer buffer, WordBase word, FlatSubString value)
        {
            _buffer = buffer;
            ValueReader = word;
            Name = word.Name;
            Pointer = value;
            ValuePointer = value;
            SubElements = new List<CodeElement>();
        }

        /// <summary>
        /// An element of the rule that read span; its value is empty, at the span's start.
        /// </summary>
        internal CodeElement(ITextBuffer buffer, string ruleName, FlatSubString span)
        {
            _buffer = buffer;
            Name = ruleName;
            Pointer = span;
            ValuePointer = new FlatSubString { From = span.From, To = span.From };
            SubElements = new List<CodeElement>();
        }

        public string Name { get; private set; }

        /// <summary>
        /// The span that the element was read from.
        /// </summary>
        public FlatSubString Pointer { get; private set; }

        public FlatSubString ValuePointer { get; private set; }

        public int ValueLength
        {
            get { return ValuePointer.To - ValuePointer.From; }
        }

        public string Value
        {
            get { return _buffer.GetSubString(new FlatPointer { index = ValuePointer.From }, ValueLength); }
        }

        /// <summary>
        /// The word that read the value; null for a rule's element.
        /// </summary>
        public WordBase ValueReader { get; private set; }

        /// <summary>
        /// The word's colour: an element given no colour of its own shows its word's.
        /// </summary>
        public byte Color
        {
            get { return ValueReader.Color; }
            set { ValueReader.Color = value; }
        }

        public List<CodeElement> SubElements { get; private set; }
    }
}
