/*
 * Turns text into a ColorText: each line becomes a list of coloured pieces. SetText parses the
 * text with SelreNoParser, and BuildColorTextFromDoc then places the value of each element of the
 * parsed CodeDocument on its line, filling uncovered text with colour-0 pieces taken from the
 * buffer. _lineBreaks and _lastLine are shared by every build step and are reset only by
 * StartNewColorText, so each build must begin there. NewTest places hand-made elements the same
 * way, and the two commands drive file loading and that test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using RalraTra.Basic.Layer;
using RalraTra.Basic.Util;
using RalraTra.ColorEditor.LineText;
using RalraTra.SelreNo;
using RalraTra.SelreNo.Buffer;
using System.IO;
using System.Windows;

namespace RalraTra.ColorEditor {
    public class TextParserPresenter : NotifyChanges {
        private IEditableColorText _syntaxText;
        /// <summary>
        /// Start index of each line in the buffer. Entry 0 is 0, and each further entry lies just
        /// past a two-character "\r\n", which is why FinishLine subtracts 2.
        /// </summary>
        private List<FlatPointer> _lineBreaks;
        private bool _syntaxOk = true;
        /// <summary>
        /// Line of the element placed most recently. Lines below it that were passed over get their
        /// tail filled when placement moves to a later line.
        /// </summary>
        private int _lastLine = 0;
        private string _syntaxMessage;

        public TextParserPresenter() {
            OpenFileCommand = new DelegateCommand(i => OpenFileDialog());
            NewTestCommand = new DelegateCommand(i => NewTest());
            Parser = new SelreNoParser(String.Empty);
        }

        public IEditableColorText SyntaxText {
            get => _syntaxText;
            private set {
                if (_syntaxText == value) return;
                _syntaxText = value;
                RaisePropertyChanged(DotNetUtil.GetMemberName(() => SyntaxText));
            }
        }

        public SelreNoParser Parser { get; set; }

        public bool SyntaxOk {
            get => _syntaxOk;
            private set {
                if (value == _syntaxOk) return;
                _syntaxOk = value;
                RaisePropertyChanged(DotNetUtil.GetMemberName(() => SyntaxOk));
            }
        }

        public string SyntaxMessage {
            get => _syntaxMessage;
            private set {
                if (value == _syntaxMessage) return;
                _syntaxMessage = value;
                RaisePropertyChanged(DotNetUtil.GetMemberName(() => SyntaxMessage));
            }
        }

        public DelegateCommand OpenFileCommand { get; private set; }

        public DelegateCommand NewTestCommand { get; private set; }

        /// <summary>
        /// Rebuilds plain text from the pieces, putting "\r\n" between lines but not after the last
        /// one.
        /// </summary>
        public string GetText() {
            if (SyntaxText == null) return String.Empty;
            var sb = new StringBuilder();
            for (int i = 0; i < SyntaxText.LineCount; i++) {
                if (i > 0) sb.Append("\r\n");
                var line = SyntaxText.GetLine(i);
                foreach (var t in line)
                    sb.Append(t.StringPeace);
            }
            return sb.ToString();
        }

        /// <summary>
        /// SyntaxText is replaced before the syntax flags, so listeners of SyntaxText see the new
        /// text while SyntaxOk and SyntaxMessage still hold the previous parse's values.
        /// </summary>
        public void SetText(string text) {
            var txt = new FlatBuffer(text);
            var doc = Parser.LoadCodeDocument(txt);
            var ctext = BuildColorTextFromDoc(txt, doc);
            SetText(ctext);
            SyntaxOk = Parser.ReadingError == String.Empty;
            SyntaxMessage = Parser.ReadingError;
        }

        private void SetText(IEditableColorText text) {
            SyntaxText = text;
        }

        /// <summary>
        /// Any exception from reading the file or from SetText only shows its message in a box; it
        /// is not rethrown.
        /// </summary>
        public void LoadFile(string fileName) {
            if (File.Exists(fileName)) {
                try {
                    string content;
                    using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    using (var sr = new StreamReader(fs, Encoding.Default))
                        content = sr.ReadToEnd();
                    SetText(content);
                }
                catch (Exception e) {
                    MessageBox.Show(e.Message);
                }
            }
            else {
                MessageBox.Show("The file dosn't exists");
            }
        }

        private void OpenFileDialog() {
            var op = new OpenFileDialog();
            if (op.ShowDialog() == true)
                LoadFile(op.FileName);
        }

        private void NewTest() {
            const string testText = "012RRR67\r\n01234RRR\r\n01RRR5\r\n\r\nRR2345RR\r\n\r\n012345\r\n01";
            var txt = new FlatBuffer(testText);
            // The elements are built by hand instead of by the parser, so SyntaxOk and
            // SyntaxMessage are left as they were.
            var doc = new CodeDocument { Name = "testSyntax" };
            var parser = new SelreNoParser();
            doc.AddElement(new CodeElement(txt, new SelreNo.ReadWord.WordString(null), new FlatSubString { From = 0, To = 3 }) { Color = 3 });
            doc.AddElement(new CodeElement(txt, new SelreNo.ReadWord.WordIdentifier("h", null), new FlatSubString { From = 3, To = 6 }));
            doc.AddElement(new CodeElement(txt, new SelreNo.ReadWord.WordString(null), new FlatSubString { From = 6, To = 8 }));
            doc.AddElement(new CodeElement(txt, new SelreNo.ReadWord.WordString(null), new FlatSubString { From = 15, To = 18 }) { Color = 4 });
            doc.AddElement(new CodeElement(txt, new SelreNo.ReadWord.WordIdentifier("h", null), new FlatSubString { From = 22, To = 25 }) { Color = 1 });
            doc.AddElement(new CodeElement(txt, new SelreNo.ReadWord.WordString(null), new FlatSubString { From = 30, To = 32 }));
            doc.AddElement(new CodeElement(txt, new SelreNo.ReadWord.WordIdentifier("h", null), new FlatSubString { From = 36, To = 38 }));
            var ctext = BuildColorTextFromDoc(txt, doc);
            SetText(ctext);
        }

        /// <summary>
        /// After every element is placed, the lines from _lastLine to the end are finished, so
        /// trailing text and lines without elements still get a colour-0 piece.
        /// </summary>
        private ColorText BuildColorTextFromDoc(ITextBuffer buf, CodeDocument parserDoc) {
            var ctext = StartNewColorText(buf);
            foreach (var e in parserDoc.SubElements)
                AddColorStringFromElement(buf, e, ctext);
            for (int i = _lastLine; i < _lineBreaks.Count; i++) {
                FinishLine(buf, ctext, i);
            }
            return ctext;
        }

        /// <summary>
        /// Visits elements depth-first, a parent before its children. An element with an empty
        /// value adds no piece, but its children are still visited.
        /// </summary>
        private void AddColorStringFromElement(ITextBuffer text, CodeElement element, ColorText cText) {
            if (element.ValueLength > 0)
                InsertColorString(text, element, cText);
            foreach (var e in element.SubElements)
                AddColorStringFromElement(text, e, cText);
        }

        /// <summary>
        /// The line is found from element.Pointer, while the column comes from ValuePointer.From
        /// minus that line's start.
        /// </summary>
        private void InsertColorString(ITextBuffer text, CodeElement element, ColorText cText) {
            int innerLine = 0;
            while (innerLine + 1 < _lineBreaks.Count && element.Pointer.FromGtEqPointer(_lineBreaks[innerLine + 1])) innerLine++;
            var line = cText.GetLine(innerLine);
            // An element running past the next line break is placed like any other and then split
            // at the breaks: its first part stays here, each further part starts the line it stands
            // on, in the element's colour.
            bool spansLines = innerLine < _lineBreaks.Count - 1 && ((FlatSubString)element.ValuePointer).To > _lineBreaks[innerLine + 1].index;
            // insert within a Line
            int columnLength = line.Sum(s => s.Length);
            int columnStart = ((FlatSubString)element.ValuePointer).From - _lineBreaks[innerLine].index;
            var columnPointer = new FlatPointer { index = _lineBreaks[innerLine].index + columnLength };
            if (columnLength == columnStart)
                line.Add(new ColorString(element));
            else if (columnLength < columnStart) {
                line.Add(new ColorString(text.GetSubString(columnPointer, ((FlatSubString)element.ValuePointer).From - columnPointer.index), 0));
                line.Add(new ColorString(element));                    
            }
            else {
                int beforePos = 0;
                int beforeIndex = 0;
                // Walks to the piece that contains columnStart; with starts in order it is the
                // line's last piece.
                while (beforePos < line.Count() && beforeIndex + line[beforePos].Length <= columnStart) {
                    beforeIndex += line[beforePos++].Length;
                }
                var oldCS = line[beforePos];
                line.RemoveAt(beforePos);
                // If the overlapped piece starts exactly at columnStart, nothing of it is kept.
                // Its text after the element is not re-added here; a later gap fill or FinishLine
                // supplies that text in colour 0.
                if (beforeIndex < columnStart) 
                    line.Add(new ColorString(oldCS.StringPeace.Substring(0, columnStart - beforeIndex), 0));
                line.Add(new ColorString(element));                    
            }
            if (spansLines) {
                var parts = element.Value.Split(new[] { "\r\n" }, StringSplitOptions.None);
                // Setting the string makes the piece's Length follow the first part instead of the
                // element's full ValueLength, so column sums on this line stay right.
                line[line.Count - 1].StringPeace = parts[0];
                for (int i = 1; i < parts.Length; i++)
                    if (parts[i].Length > 0)
                        cText.GetLine(innerLine + i).Add(new ColorString(parts[i], element.Color));
            }
            // Finishes each line the placement has moved past, and then records this element's
            // line in _lastLine.
            if (_lastLine < innerLine) {
                for (int i = _lastLine; i < innerLine; i++) {
                    FinishLine(text, cText, i);
                }
            }
            _lastLine = innerLine;
        }

        private void FinishLine(ITextBuffer text, ColorText cText, int line) {
            var cLine = cText.GetLine(line);
            int length = line == _lineBreaks.Count - 1
                ? text.Length - _lineBreaks[line].index
                : _lineBreaks[line + 1].index - _lineBreaks[line].index - 2;
            int toFill = cLine.Sum(s => s.Length);
            if (length > toFill)
                cLine.Add(new ColorString(text.GetSubString(_lineBreaks[line], toFill, length - toFill), 0));
        }

        /// <summary>
        /// Creates one empty piece list per line, so text without "\r\n", including empty text,
        /// gives exactly one line.
        /// </summary>
        private ColorText StartNewColorText(ITextBuffer text) {
            _lineBreaks = new List<FlatPointer> { new FlatPointer { index = 0 } };
            _lastLine = 0;
            var lines = new List<List<ColorString>>();
            lines.Add(new List<ColorString>());
            var i = text.GetIndexAfter("\r\n", _lineBreaks[0]);
            while (i != null) {
                _lineBreaks.Add((FlatPointer)i);
                lines.Add(new List<ColorString>());
                i = text.GetIndexAfter("\r\n", i);
            }

            var ctext = new ColorText(lines);
            return ctext;
        }

        private ColorText BuildTricolore(string text) {
            List<List<ColorString>> lines = new List<List<ColorString>>();

            List<string> segments = new List<string>(text.Split(new string[] { "\r\n" }, StringSplitOptions.None));
            // The colour counter is declared outside the line loop, so colours keep cycling 0, 1,
            // 2 across lines: "a b\r\nc" gives a as 0, b as 1 and c as 2, with a colour-0 space
            // between words.
            byte i = 0;
            byte max = 2;
            foreach (string line in segments) {
                var lineCS = new List<ColorString>();
                // Splitting on single spaces turns each extra space into an empty word, which
                // still gets its own piece and uses up a colour.
                List<string> words = new List<string>(line.Split(' '));
                foreach (string s in words) {
                    if (lineCS.Count() > 0)
                        lineCS.Add(new ColorString(" ", 0));
                    lineCS.Add(new ColorString(s, i));
                    i = (byte)(i == max ? 0 : i + 1);
                }
                lines.Add(lineCS);
            }
            return new ColorText(lines);
        }
    }
}
