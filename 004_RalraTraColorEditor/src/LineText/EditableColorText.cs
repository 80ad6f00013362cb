using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalraTra.ColorEditor.LineText {
    /// <summary>
    /// Holds text as lines of colored pieces. The list passed in is kept, not copied.
    /// </summary>
    public class ColorText : IEditableColorText {
        private List<List<ColorString>> _lines;

        private TextPosition _cursorPos = new TextPosition();

        private TextInterval _selection;

        public ColorText(List<List<ColorString>> lines) {
            _lines = lines;
            // A piece's color byte indexes this list, so colors above 4 have no brush.
            Colors = new List<Brush> { Brushes.Black, Brushes.Blue, Brushes.Red, Brushes.BlueViolet, Brushes.DarkViolet };
        }
        
        public int LineCount => _lines.Count();

        public List<Brush> Colors { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>
        /// Throws when lineNumber is outside 0..LineCount-1.
        /// </summary>
        public List<ColorString> GetLine(int lineNumber) {
            return _lines[lineNumber];
        }

        /// <summary>
        /// Puts the text in at the cursor, inside the piece that holds the cursor's column, so it
        /// takes that piece's colour; the cursor moves past it. Each "\r\n" breaks the line there,
        /// and what stood after the cursor moves to the new line below.
        /// </summary>
        public void Insert(string inserted) {
            int fromLine = _cursorPos.Line, fromColumn = _cursorPos.Column;
            string[] parts = inserted.Split(new[] { "\r\n" }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++) {
                if (i > 0) BreakLine();
                InsertInLine(parts[i]);
            }
            OnTextChanged(fromLine, fromColumn, _cursorPos.Line, _cursorPos.Column);
        }

        private void InsertInLine(string inserted) {
            if (inserted.Length == 0) return;
            var line = _lines[_cursorPos.Line];
            int offset;
            int piece = PieceAt(line, _cursorPos.Column, out offset, true);
            if (piece < 0)
                line.Add(new ColorString(inserted, 0));
            else
                line[piece].StringPeace = line[piece].StringPeace.Insert(offset, inserted);
            _cursorPos.Column += inserted.Length;
        }

        /// <summary>
        /// Moves what stands after the cursor to a new line below and puts the cursor at its
        /// start. A piece cut in two keeps its colour on both sides.
        /// </summary>
        private void BreakLine() {
            var line = _lines[_cursorPos.Line];
            int column = _cursorPos.Column, piece = 0;
            while (piece < line.Count && column >= line[piece].Length)
                column -= line[piece++].Length;
            if (piece < line.Count && column > 0) {
                var cut = line[piece];
                line.Insert(++piece, new ColorString(cut.StringPeace.Substring(column), cut.StringColor));
                cut.StringPeace = cut.StringPeace.Substring(0, column);
            }
            _lines.Insert(_cursorPos.Line + 1, line.GetRange(piece, line.Count - piece));
            line.RemoveRange(piece, line.Count - piece);
            _cursorPos.Line++;
            _cursorPos.Column = 0;
        }

        /// <summary>
        /// Removes the character at the cursor; at a line's end the next line is joined to it.
        /// </summary>
        public void Delete() {
            int line = _cursorPos.Line, column = _cursorPos.Column;
            if (column < LineLength(line)) {
                RemoveAt(line, column);
                OnTextChanged(line, column, line, column + 1);
            }
            else if (line + 1 < LineCount) {
                JoinNext(line);
                OnTextChanged(line, column, line + 1, 0);
            }
        }

        /// <summary>
        /// Removes the character before the cursor; at a line's start the line is joined to the
        /// one before. The cursor moves back.
        /// </summary>
        public void Backspace() {
            if (_cursorPos.Column > 0) {
                RemoveAt(_cursorPos.Line, --_cursorPos.Column);
                OnTextChanged(_cursorPos.Line, _cursorPos.Column, _cursorPos.Line, _cursorPos.Column + 1);
            }
            else if (_cursorPos.Line > 0) {
                _cursorPos.Column = LineLength(--_cursorPos.Line);
                JoinNext(_cursorPos.Line);
                OnTextChanged(_cursorPos.Line, _cursorPos.Column, _cursorPos.Line + 1, 0);
            }
        }

        public TextPosition GetCursorPosition() {
            return _cursorPos;
        }

        public void SetCursorPosition(TextPosition position) {
            _cursorPos.Line = position.Line;
            _cursorPos.Column = position.Column;
        }

        public void SetSelection(TextInterval interval) {
            _selection = interval;
        }

        public TextInterval GetSelection() {
            return _selection;
        }

        /// <summary>
        /// The text from the selection's From to its To, lines joined with "\r\n".
        /// </summary>
        public string GetSelectedText() {
            if (_selection == null) return String.Empty;
            var sb = new StringBuilder();
            for (int i = _selection.From.Line; i <= _selection.To.Line; i++) {
                if (i > _selection.From.Line) sb.Append("\r\n");
                string text = string.Concat(_lines[i].Select(s => s.StringPeace));
                int from = i == _selection.From.Line ? _selection.From.Column : 0;
                int to = i == _selection.To.Line ? _selection.To.Column : text.Length;
                sb.Append(text, from, to - from);
            }
            return sb.ToString();
        }

        private int LineLength(int line) {
            return _lines[line].Sum(s => s.Length);
        }

        /// <summary>
        /// Index of the piece that holds column, and the column's offset in it; -1 for an empty
        /// line. A column between two pieces belongs to the earlier one where atEnd is set.
        /// </summary>
        private int PieceAt(List<ColorString> line, int column, out int offset, bool atEnd) {
            offset = column;
            for (int i = 0; i < line.Count; i++) {
                if (offset < line[i].Length || (atEnd && offset == line[i].Length))
                    return i;
                offset -= line[i].Length;
            }
            return line.Count - 1;
        }

        private void RemoveAt(int lineNumber, int column) {
            var line = _lines[lineNumber];
            int offset;
            int piece = PieceAt(line, column, out offset, false);
            line[piece].StringPeace = line[piece].StringPeace.Remove(offset, 1);
            if (line[piece].Length == 0)
                line.RemoveAt(piece);
        }

        private void JoinNext(int line) {
            _lines[line].AddRange(_lines[line + 1]);
            _lines.RemoveAt(line + 1);
        }

        private void OnTextChanged(int fromLine, int fromColumn, int toLine, int toColumn) {
            TextChanged?.Invoke(this, new TextChangedEventArgs(fromLine, fromColumn, toLine, toColumn));
        }
    }

    public class TextInterval {
        public TextPosition From { get; set; }

        public TextPosition To { get; set; }
    }

    /// <summary>
    /// A piece of one line, backed either by a plain string or by a parser element.
    /// </summary>
    public class ColorString {
        private SelreNo.CodeElement _element;
        private string _stringPeace = null;
        private byte _color = 0;

        public ColorString(string str, byte color) {
            _stringPeace = str;
            _color = color;
        }

        internal ColorString(SelreNo.CodeElement element) {
            _element = element;
        }

        public string StringPeace {
            get {
                // The element's value is read only on first use and then cached. Setting the value
                // overrides it.
                if (_stringPeace == null && _element != null) _stringPeace = _element.Value;
                return _stringPeace;
            }
            set { _stringPeace = value; }
        }

        /// <summary>
        /// Pieces built from a plain string report the colour they were built with.
        /// </summary>
        public byte StringColor => _element == null ? _color : _element.ValueReader.Color;

        public int Length {
            get {
                // Takes the length from the element without reading its value, so measuring a line
                // does not fill the cache.
                if (_stringPeace == null) return _element == null ? 0 : _element.ValueLength;
                return _stringPeace.Length;
            }
        }
    }
    
    public class TextChangedEventArgs : EventArgs {
        internal TextChangedEventArgs(int fromLine, int fromColumn, int toLine, int toColumn) {
            FromLine = fromLine;
            FromColumn = fromColumn;
            ToLine = toLine;
            ToColumn = toColumn;
        }

        public int FromLine { get; private set; }
        public int FromColumn { get; private set; }
        public int ToLine { get; private set; }
        public int ToColumn { get; private set; }

    }
    
    public class TextPosition {
        public TextPosition() {
        }

        public int Line { get; set; }
        public int Column { get; set; }
    }
}
