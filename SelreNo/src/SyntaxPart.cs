using System.Collections.Generic;
using System.Linq;
using RalraTra.SelreNo.Buffer;
using RalraTra.SelreNo.ReadWord;
using SelreNo.Message;

namespace RalraTra.SelreNo
{
    /// <summary>
    /// One read: the text, and the farthest place where reading failed with what was expected
    /// there.
    /// </summary>
    internal class ReadContext
    {
        private int _failPos = -1;
        private readonly List<string> _expected = new List<string>();

        internal ReadContext(ITextBuffer buffer)
        {
            Buffer = buffer;
            Text = buffer.GetSubString(new FlatPointer { index = 0 }, buffer.Length);
        }

        internal ITextBuffer Buffer { get; private set; }

        internal string Text { get; private set; }

        /// <summary>
        /// Blanks, tabs and line breaks between the parts are skipped.
        /// </summary>
        internal int SkipBlanks(int pos)
        {
            while (pos < Text.Length && char.IsWhiteSpace(Text[pos]))
                pos++;
            return pos;
        }

        internal void Fail(int pos, string expected)
        {
            if (pos > _failPos)
            {
                _failPos = pos;
                _expected.Clear();
            }
            if (pos == _failPos && !_expected.Contains(expected))
                _expected.Add(expected);
        }

        /// <summary>
        /// What was expected at the farthest failure, with its line and column.
        /// </summary>
        internal string Error
        {
            get { return LineAndCol(_failPos, string.Format(MessageRes.pe01, string.Join(" | ", _expected))); }
        }

        internal string LineAndCol(int pos, string message)
        {
            int lineStart = pos == 0 ? 0 : Text.LastIndexOf('\n', pos - 1) + 1;
            int line = Text.Take(pos).Count(c => c == '\n') + 1;
            return string.Format(MessageRes.LineAndCol, line, pos - lineStart + 1, message);
        }
    }

    /// <summary>
    /// A part of a syntax. Read succeeds by moving pos past what it read and adding the elements
    /// read; it fails leaving both as they were.
    /// </summary>
    internal abstract class SyntaxPart
    {
        internal abstract bool Read(ReadContext context, ref int pos, List<CodeElement> elements);
    }

    /// <summary>
    /// A named rule: gives one element that holds what its body read.
    /// </summary>
    internal class Rule : SyntaxPart
    {
        internal Rule(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }

        internal SyntaxPart Body { get; set; }

        internal override bool Read(ReadContext context, ref int pos, List<CodeElement> elements)
        {
            int start = context.SkipBlanks(pos);
            int end = start;
            var read = new List<CodeElement>();
            if (!Body.Read(context, ref end, read))
                return false;
            var element = new CodeElement(context.Buffer, Name, new FlatSubString { From = start, To = end });
            element.SubElements.AddRange(read);
            elements.Add(element);
            pos = end;
            return true;
        }
    }

    internal class Sequence : SyntaxPart
    {
        private readonly SyntaxPart[] _parts;

        internal Sequence(params SyntaxPart[] parts)
        {
            _parts = parts;
        }

        internal override bool Read(ReadContext context, ref int pos, List<CodeElement> elements)
        {
            int p = pos;
            int count = elements.Count;
            foreach (var part in _parts)
                if (!part.Read(context, ref p, elements))
                {
                    elements.RemoveRange(count, elements.Count - count);
                    return false;
                }
            pos = p;
            return true;
        }
    }

    /// <summary>
    /// '|': the first option that reads is taken.
    /// </summary>
    internal class Choice : SyntaxPart
    {
        private readonly SyntaxPart[] _options;

        internal Choice(params SyntaxPart[] options)
        {
            _options = options;
        }

        internal override bool Read(ReadContext context, ref int pos, List<CodeElement> elements)
        {
            foreach (var option in _options)
                if (option.Read(context, ref pos, elements))
                    return true;
            return false;
        }
    }

    /// <summary>
    /// '{}' reads its part as often as it reads something; '[]' reads it at most once.
    /// </summary>
    internal class Repeat : SyntaxPart
    {
        private readonly SyntaxPart _part;
        private readonly bool _once;

        internal Repeat(SyntaxPart part, bool once = false)
        {
            _part = part;
            _once = once;
        }

        internal override bool Read(ReadContext context, ref int pos, List<CodeElement> elements)
        {
            int p = pos;
            while (_part.Read(context, ref p, elements) && p > pos)
            {
                pos = p;
                if (_once)
                    break;
            }
            return true;
        }
    }

    /// <summary>
    /// A quoted string of a syntax: text to match, giving no element.
    /// </summary>
    internal class Literal : SyntaxPart
    {
        private readonly string _text;

        internal Literal(string text)
        {
            _text = text;
        }

        internal override bool Read(ReadContext context, ref int pos, List<CodeElement> elements)
        {
            int p = context.SkipBlanks(pos);
            if (p + _text.Length > context.Text.Length || string.CompareOrdinal(context.Text, p, _text, 0, _text.Length) != 0)
            {
                context.Fail(p, "'" + _text + "'");
                return false;
            }
            pos = p + _text.Length;
            return true;
        }
    }

    /// <summary>
    /// A word: gives an element with the word's value.
    /// </summary>
    internal class Word : SyntaxPart
    {
        private readonly WordBase _word;

        internal Word(WordBase word)
        {
            _word = word;
        }

        internal override bool Read(ReadContext context, ref int pos, List<CodeElement> elements)
        {
            int p = context.SkipBlanks(pos);
            int end;
            FlatSubString value;
            if (!_word.Read(context.Text, p, out end, out value))
            {
                context.Fail(p, _word.Name);
                return false;
            }
            elements.Add(new CodeElement(context.Buffer, _word, value));
            pos = end;
            return true;
        }
    }
}
