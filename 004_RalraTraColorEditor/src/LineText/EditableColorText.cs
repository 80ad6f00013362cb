using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalraTra.ColorEditor.LineText {
    /// <summary>
    /// Holds text as lines of colored pieces. The list passed in is kept, not copied.
    /// </summary>
    public class ColorText : IEditableColorText {
        private List<List<ColorString>> _lines;

        private TextPosition _cursorPos = new TextPosition();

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

        public void Insert(string inserted) {
        }

        public TextPosition GetCursorPosition() {
            return _cursorPos;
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
        /// Pieces built from a plain string report color 0 here.
        /// </summary>
        public byte StringColor => _element == null ? (byte)0 : _element.ValueReader.Color;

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
        private TextChangedEventArgs(int fromLine, int fromColumn, int toLine, int toColumn) {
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
