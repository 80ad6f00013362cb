/*
 * Contract for editable, line-based colored text: lines come back as lists of ColorString pieces,
 * a cursor position and selection interval are kept, and edits are announced through TextChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace RalraTra.ColorEditor.LineText
{
    public interface IEditableColorText
    {
        int LineCount { get; }
        List<Brush> Colors { get; }

        List<ColorString> GetLine(int lineNumber);

        void SetCursorPosition(TextPosition position);
        TextPosition GetCursorPosition();

        void SetSelection(TextInterval interval);
        TextInterval GetSelection();
        string GetSelectedText();

        void Insert(string inserted);
        void Delete();
        void Backspace();

        event EventHandler<TextChangedEventArgs> TextChanged;
    }
}
