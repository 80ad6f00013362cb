using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace RalraTra.ColorEditor.Control
{
    /// <summary>
    /// Responsible for all text rendering related issues from the UICanvas besides UI-Changes(Scrollbar,...)
    /// </summary>
    class ColorTextRenderer
    {
        private LineText.IEditableColorText _text;
        private readonly UICanvas _uiCanvas;//Parent UIControl
        public Typeface Font;

        internal ColorTextRenderer(UICanvas parentControl)
        {
            _uiCanvas = parentControl;//Initalize Parent
            // A fixed-width font lets character counts stand for horizontal positions, which is
            // how offsets and extent width are measured.
            Font = new Typeface(new FontFamily("Consolas"), FontStyles.Normal, FontWeights.Normal, new FontStretch());
        }

        /// <summary>
        /// The colored text shown and editable, the setter resets the scroll extent and offsets and renders the text
        /// </summary>
        internal LineText.IEditableColorText Text
        {
            get { return _text; }
            set
            {
                // Reassigning the same instance keeps the current scroll position.
                if (_text == value)
                    return; /* Don't peform any action */
                if (_text != null)
                    _text.TextChanged -= RenderTextChange;
                _text = value;
                if (_text != null)
                    _text.TextChanged += RenderTextChange;
                // Width restarts at the viewport and only grows in RenderUI as longer lines are
                // drawn; a null text leaves zero lines.
                _uiCanvas.SetExtentWidth(_uiCanvas.ViewportWidth);
                //Extent height = textlinecount
                _uiCanvas.SetExtentHeight(value == null ? 0 : value.LineCount);
                _uiCanvas.SetHorizontalOffset(0);
                _uiCanvas.SetVerticalOffset(0);
                //Render text
                _uiCanvas.RenderText();
            }
        }

        /// <summary>
        /// This draws the background and the visible text
        /// </summary>
        /// <param name="drawingContext"></param>
        internal void RenderUI(DrawingContext drawingContext)
        {
            //Draw transparent rect to use the UIControl as event source
            drawingContext.DrawRectangle(Brushes.Transparent,
                    new Pen(),
                    new Rect(0, 0, _uiCanvas.ActualWidth, _uiCanvas.ActualHeight));

            if (Text == null)
                return;
            // Horizontal values count characters and vertical ones count lines; the casts drop any
            // fraction.
            int hOff = (int)_uiCanvas.HorizontalOffset;
            int vOff = (int)_uiCanvas.VerticalOffset;
            int viewH = (int)_uiCanvas.ViewportHeight; // Number of possible displayed lines
            int viewW = (int)_uiCanvas.ViewportWidth;
            // Draw text:
            int vMax = vOff + viewH;
            if (vMax > Text.LineCount) vMax = Text.LineCount;
            for (int i = vOff; i < vMax; i++)
            {
                StringBuilder str = new StringBuilder();
                int textLenth = Text.GetLine(i).Sum((s) => s.Length);
                // Only lines drawn so far widen the extent, so longer lines out of view are not
                // counted yet.
                if (textLenth > _uiCanvas.ExtentWidth)
                    _uiCanvas.SetExtentWidth(textLenth);
                // Draw Text
                int totalLenth = 0;
                foreach (var column in Text.GetLine(i))
                {
                    // Cuts each piece to the window from hOff to hOff + viewW. E.g. hOff 3, viewW
                    // 10, pieces "ab", "cdefgh", "ijklmnop": "ab" is skipped, "defgh" and "ijklm"
                    // are kept, 10 characters.
                    if (totalLenth >= hOff + _uiCanvas.ViewportWidth)
                        break;//Assuming that there can't be anything comming after this
                    if (totalLenth >= hOff)//We are in the sequence
                    {
                        if (totalLenth + column.Length > hOff + _uiCanvas.ViewportWidth)//Column ends after screen
                            str.Append(column.StringPeace.Substring(0, hOff + viewW - totalLenth));
                        else
                            str.Append(column.StringPeace);
                    }
                    else if (totalLenth + column.StringPeace.Length > hOff)//The sequence hasn't started yet, but this column has sview in it
                    {
                        if (totalLenth + column.Length > hOff + _uiCanvas.ViewportWidth)//Column starts before screen and ends after
                            str.Append(column.StringPeace.Substring(hOff - totalLenth, viewW));
                        else
                            str.Append(column.StringPeace.Substring(hOff - totalLenth));
                    }
                        
                    totalLenth += column.StringPeace.Length;
                }

                FormattedText formattedLine = new FormattedText(str.ToString(),
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    Font,
                    _uiCanvas.FontSize,
                    Brushes.Black);
                /* Color */
                totalLenth = 0;
                // Same walk as above, but colouring ranges measured from hOff; in the example
                // "cdefgh" gets (0, 5) and "ijklmnop" gets (5, 5), so both passes must stay in
                // step.
                foreach (var column in Text.GetLine(i))
                {
                    if (totalLenth >= hOff + _uiCanvas.ViewportWidth)
                        break;//Assuming that there can't be anything comming after this
                    if (totalLenth >= hOff)//We are in the sequence
                    {
                        if (totalLenth + column.StringPeace.Length > hOff + _uiCanvas.ViewportWidth)//Column ends after screen
                            formattedLine.SetForegroundBrush(Text.Colors[(int)column.StringColor], totalLenth - hOff, hOff + viewW - totalLenth);
                        else
                            formattedLine.SetForegroundBrush(Text.Colors[(int)column.StringColor], totalLenth-hOff, column.StringPeace.Length);
                    }
                    else if(totalLenth + column.StringPeace.Length > hOff)//The sequence hasn't started yet, but this column has visible in it
                    {
                        if (totalLenth + column.StringPeace.Length > hOff + _uiCanvas.ViewportWidth)//Column starts before screen and ends after
                            formattedLine.SetForegroundBrush(Text.Colors[(int)column.StringColor], 0, viewW);
                        else
                            formattedLine.SetForegroundBrush(Text.Colors[(int)column.StringColor], 0, column.StringPeace.Length - hOff + totalLenth);
                    }
                    
                    totalLenth += column.StringPeace.Length;
                }

                // Each line sits one glyph height below the last, with the first visible line at
                // the top.
                drawingContext.DrawText(formattedLine,
                new Point(0, (i - vOff) * _uiCanvas.StandartGlyph.Height));
            }
        }

        /// <summary>
        /// Gets called every time a key is pressed that doesn't move the cursor: Back, Delete and Enter edit the text, every other key is left to text input
        /// </summary>
        /// <param name="e"></param>
        internal void TypeKeyboard(KeyEventArgs e)
        {
            if (!CanType(e))
                return;
            if (e.Key == Key.Back)
                Text.Backspace();
            else if (e.Key == Key.Delete)
                Text.Delete();
            else if (e.Key == Key.Return)
                Text.Insert("\r\n");
            else
                return; //Characters arrive through TypeText
            //Sets it to handled so it won't trigger for further eventhandlers
            e.Handled = true;
        }

        /// <summary>
        /// Gets called for every text input, is responsible to type its characters into the text
        /// </summary>
        /// <param name="e"></param>
        internal void TypeText(TextCompositionEventArgs e)
        {
            if (!CanType(e))
                return;
            // Text input also brings control characters such as "\b", "\r" or "\u001b"; the keys
            // behind them are handled in TypeKeyboard or not at all.
            if (string.IsNullOrEmpty(e.Text) || e.Text.Any(char.IsControl))
                return;
            Text.Insert(e.Text);
            e.Handled = true;
        }

        private bool CanType(RoutedEventArgs e)
        {
            if (Text == null)
                return false;
            // Skips keys already taken by another handler or arriving while the canvas lacks
            // focus.
            if (e.Handled || !_uiCanvas.IsFocused)
                return false;
            // Shift alone still types; any Alt, Control or Windows modifier leaves the key for
            // shortcuts.
            return ((ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Windows) & Keyboard.Modifiers) == 0; //Don't trigger for hotkeys
        }

        /// <summary>
        /// Responsible for whatever has to be done if the text got changed
        /// </summary>
        internal void RenderTextChange(object sender, LineText.TextChangedEventArgs e)
        {
            _uiCanvas.SetExtentHeight(Text.LineCount);
            _uiCanvas.SetCursorByLineAndColumn();
            _uiCanvas.RenderText();
        }

        /// <summary>
        /// Responsible for whatever has to be done if the if the given line changed, not yet implemented but might follow, right mow the TextChanged Event handles all rerendering
        /// </summary>
        /// <param name="line">Line number</param>
        /// <param name="position">Start position</param>
        /// <param name="length">Length</param>
        internal void RenderLineChange(int line, int position, int length)
        {
            
        }
    }
}
