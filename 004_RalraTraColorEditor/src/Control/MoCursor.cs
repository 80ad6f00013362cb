/*
 * Draws a blinking block caret as an adorner over a UICanvas, at the Line and Column cell mapped
 * to pixels through the canvas scroll offsets and StandartGlyph size. FontChanged resizes it, and
 * a storyboard started on Loaded blinks it.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace RalraTra.ColorEditor.Control
{
    class MoCursor : Adorner
    {
        private readonly UICanvas _uiCanvas;

        public MoCursor(UICanvas adornedElement) : base(adornedElement)
        {
            _uiCanvas = adornedElement;
            Loaded += MoCursor_Loaded;
            adornedElement.FontChanged += FontChanged;
        }

        private void FontChanged(object sender, EventArgs e)
        {
            // The caret is one glyph tall and a sixth of a glyph wide, so an 8x16 glyph gives a
            // bar about 1.33 by 16; InvalidateVisual redraws it at the new size.
            cursorH = _uiCanvas.StandartGlyph.Height;
            cursorW = _uiCanvas.StandartGlyph.Width / 6;
            InvalidateVisual();
        }

        private void MoCursor_Loaded(object sender, RoutedEventArgs e)
        {
            // In each 0.6 s cycle, opacity jumps to 0 at the start and back to 1 at 0.3 s, so the
            // caret is hidden for half the cycle and shown for the other half.
            DoubleAnimation animUp = new DoubleAnimation
            {
                To = 0,
                Duration = TimeSpan.Zero
            };
            DoubleAnimation animDown = new DoubleAnimation
            {
                To = 1,
                Duration = TimeSpan.Zero,
                BeginTime = TimeSpan.FromSeconds(0.3)
            };
            Storyboard storyboard = new Storyboard
            {
                Duration = TimeSpan.FromSeconds(0.6),
                RepeatBehavior = RepeatBehavior.Forever
            };
            Storyboard.SetTarget(animUp, this);
            Storyboard.SetTargetProperty(animUp, new PropertyPath(OpacityProperty));
            storyboard.Children.Add(animUp);

            Storyboard.SetTarget(animDown, this);
            Storyboard.SetTargetProperty(animDown, new PropertyPath(OpacityProperty));
            storyboard.Children.Add(animDown);

            BeginStoryboard(storyboard);
        }

        public int Line { get; set; }
        public int Column { get; set; }
        public double cursorW { get; set; }
        public double cursorH { get; set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Draws only when Line and Column fall inside the visible range, bounds included;
            // offsets and viewport sizes are compared in cells, not pixels.
            if (!((_uiCanvas.VerticalOffset > Line || Line > _uiCanvas.VerticalOffset + _uiCanvas.ViewportHeight) ||
                  (_uiCanvas.HorizontalOffset > Column || Column > _uiCanvas.HorizontalOffset + _uiCanvas.ViewportWidth)))
            {
                // For example, Column 5 with HorizontalOffset 2 and glyph width 8 gives x = 24.
                double x = (Column - _uiCanvas.HorizontalOffset) * _uiCanvas.StandartGlyph.Width;
                double y = (Line - _uiCanvas.VerticalOffset) * _uiCanvas.StandartGlyph.Height;

                Pen cursorPen = new Pen(new SolidColorBrush(Colors.Black), 0.0);
                Rect cursorRect = new Rect(x, y, cursorW, cursorH);

                drawingContext.DrawRectangle(Brushes.Black, cursorPen, cursorRect);
            }
        }
    }
}
