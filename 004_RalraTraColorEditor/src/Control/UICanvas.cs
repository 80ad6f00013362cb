/*
 * Hosts a WPF text-editing surface that scrolls in whole character cells rather than pixels, with
 * each cell sized from a measured "o" glyph. Keyboard, text-input and mouse events become caret
 * moves or are passed to the ColorTextRenderer, which also draws the text in OnRender. Caret moves
 * edit the TextPosition returned by the text's GetCursorPosition, then copy it to the MoCursor
 * adorner, which joins the adorner layer once the control has loaded. Viewport, offsets and extent
 * are kept in lines and columns, and changes to offsets or extent are reported to the owning
 * ScrollViewer through InvalidateScrollInfo.
 */
using RalraTra.Basic.Util;
using RalraTra.ClientWpf.Util;
using RalraTra.ColorEditor.LineText;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace RalraTra.ColorEditor.Control
{
	public class UICanvas : Grid, IScrollInfo
	{
		ColorTextRenderer _textRenderer;
		/// <summary>
		/// Caret adorner; it is attached to the adorner layer only in ThisLoaded.
		/// </summary>
		MoCursor _Cursor;
		/// <summary>
		/// Reference cell: column = x / Width and line = y / Height throughout this class, so every
		/// character is treated as one glyph wide.
		/// </summary>
		FormattedText _standartGlyph;
		/// <summary>
		/// Pixel size of the text area, without the ScrollViewer's scrollbars once OnSizeChanged
		/// has run; divided by the glyph size to give the viewport in cells.
		/// </summary>
		internal double VisibleWidth;
		internal double VisibleHeight;


		/// <summary>
		/// Keys treated as caret navigation in OnKeyDown; any other key goes to the renderer's
		/// TypeKeyboard.
		/// </summary>
		Key[] CursorMovingKeys = new Key[] { Key.Down, Key.Up, Key.Left, Key.Right, Key.PageUp, Key.PageDown, Key.End, Key.Home };

		/// <summary>
		/// The renderer must exist before SetStandartGlyph, which reads TextRender.Font.
		/// </summary>
		public UICanvas()
		{
			this.CanHorizontallyScroll = true;
			this.CanVerticallyScroll = true;

			_textRenderer = new ColorTextRenderer(this);
			Loaded += ThisLoaded;
			Focusable = true;
			_Cursor = new MoCursor(this);
			// The caret subscribes to FontChanged above, so it learns the glyph's size here.
			SetStandartGlyph();
		}

		/// <summary>
		/// Raised by the StandartGlyph setter on every assignment, whether or not the glyph
		/// differs.
		/// </summary>
		public event EventHandler FontChanged;

		public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register(
			"FontSize",
			typeof(double),
			typeof(UICanvas),
			new PropertyMetadata(13.0)
			);

		public double FontSize
		{
			get { return (double)GetValue(FontSizeProperty); }
			set { SetValue(FontSizeProperty, value); }
		}

		internal ColorTextRenderer TextRender { get { return _textRenderer; } }

		public FormattedText StandartGlyph
		{
			get { return _standartGlyph; }
			set {
				_standartGlyph = value;
				if (FontChanged != null)
					FontChanged(this, new EventArgs());
			}
		}



		internal void SetCursorByLineAndColumn()
		{
			TextPosition pos = null;
			if (TextRender.Text != null) pos = TextRender.Text.GetCursorPosition();

			_Cursor.Column = pos == null ? 0 : pos.Column;
			_Cursor.Line = pos == null ? 0 : pos.Line;
			_Cursor.InvalidateVisual();
		}

		/// <summary>
		/// Converts a pixel point to a cell, adds the scroll offsets, clamps it into the text and
		/// shows the caret there. Example: y = 40, glyph height 16 and VerticalOffset 10 give line
		/// (int)(2.5 + 10) = 12. The change is made on the object GetCursorPosition returns, which
		/// SetCursorByLineAndColumn fetches again.
		/// </summary>
		internal void SetCursorByPixel(double y, double x)
		{
			if (TextRender.Text == null) return;
			TextPosition pos = TextRender.Text.GetCursorPosition();
			pos.Line = (int)(y / StandartGlyph.Height + VerticalOffset);
			pos.Column = (int)(x / StandartGlyph.Width + HorizontalOffset);
			var lineLength = CursorBounderyVert(pos);
			CursorBounderyHoriz(pos, lineLength);
			SetCursorByLineAndColumn();
		}

		/// <summary>
		/// Clamps the line into 0..LineCount-1 and returns that line's length as the sum of its
		/// pieces' lengths. The upper bound is applied first, so with zero lines the line becomes
		/// -1 and then 0.
		/// </summary>
		private int CursorBounderyVert(TextPosition pos)
		{
			if (pos.Line >= TextRender.Text.LineCount) pos.Line = TextRender.Text.LineCount - 1;
			if (pos.Line < 0) pos.Line = 0;
			var lineLength = TextRender.Text.GetLine(pos.Line).Sum(s => s.Length);
			return lineLength;
		}

		/// <summary>
		/// A column equal to lineLength is allowed, placing the caret after the last character.
		/// </summary>
		private void CursorBounderyHoriz(TextPosition pos, int lineLength)
		{
			if (pos.Column >= lineLength)
				pos.Column = lineLength;

			if (pos.Column < 0)
				pos.Column = 0;
		}


		/// <summary>
		/// Only caret keys are marked handled here.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.Handled) return;
			if (!this.IsFocused) return;
			if (CursorMovingKeys.Contains(e.Key))
			{
				MoveCursor(e);
				SetCursorByLineAndColumn();
				ScrollToCursor();
				e.Handled = true;
			}
			else
				TextRender.TypeKeyboard(e);
		}

		protected override void OnTextInput(TextCompositionEventArgs e)
		{
			TextRender.TypeText(e);
		}

		/// <summary>
		/// Vertical moves are applied and clamped first, so the horizontal step works on a column
		/// valid for the new line.
		/// </summary>
		private void MoveCursor(KeyEventArgs e)
		{
			// Moves with Alt, Ctrl or Windows held are ignored; Shift alone does not block them.
			if(((ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Windows) & Keyboard.Modifiers) != 0)
				return;
			if (TextRender.Text == null) return;
			TextPosition pos = TextRender.Text.GetCursorPosition();
			if (TextRender.Text.LineCount == 0)
			{
				pos.Line = 0;
				pos.Column = 0;
			}
			else
			{
				if (e.Key == Key.Down) ++pos.Line;
				if (e.Key == Key.Up) --pos.Line;
				// Page keys move by the viewport height in whole lines, then are clamped to the
				// first or last line.
				if (e.Key == Key.PageUp) pos.Line -= (int)ViewportHeight;
				if (e.Key == Key.PageDown) pos.Line += (int)ViewportHeight;
				int LineLength = CursorBounderyVert(pos);
				CursorBounderyHoriz(pos, LineLength);
				if (e.Key == Key.Left && --pos.Column < 0 && pos.Line > 0)
				{
					LineLength = TextRender.Text.GetLine(--pos.Line).Sum(s => s.Length);
					pos.Column = LineLength;
				}
				// From the end of a line the increment exceeds the length, so the caret wraps to
				// column 0 of the next line; on the last line the final clamp pulls it back.
				if (e.Key == Key.Right && ++pos.Column > LineLength && pos.Line < TextRender.Text.LineCount - 1)
				{
					pos.Column = 0;
					LineLength = TextRender.Text.GetLine(++pos.Line).Sum(s => s.Length);
				}
				if (e.Key == Key.Home) pos.Column = 0;
				if (e.Key == Key.End) pos.Column = LineLength;
				CursorBounderyHoriz(pos, LineLength);
				_Cursor.InvalidateVisual();
			}
		}

		/// <summary>
		/// Scrolls only as far as needed to bring the caret's column and line into the viewport.
		/// Example: a 20-column viewport at offset 0 with the caret in column 25 gives offset 25 -
		/// 20 = 5.
		/// </summary>
		private void ScrollToCursor()
		{
			TextPosition pos = TextRender.Text.GetCursorPosition();
			if (pos.Column < HorizontalOffset)
				SetHorizontalOffset(pos.Column);
			if (pos.Column > HorizontalOffset + ViewportWidth)
				SetHorizontalOffset(pos.Column - (int)ViewportWidth);
			if (pos.Line < VerticalOffset)
				SetVerticalOffset(pos.Line);
			if (pos.Line > VerticalOffset + ViewportHeight)
				SetVerticalOffset(pos.Line - (int)ViewportHeight);
		}

		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			base.OnMouseDown(e);
			if (!e.Handled)
			{
				var pos = e.GetPosition(this);
				SetCursorByPixel(pos.Y, pos.X);
				Keyboard.Focus(this);
			}
		}

		void ThisLoaded(object sender, RoutedEventArgs e)
		{
			// The control's own size is used only if nothing has set the visible size yet; later
			// sizes come from OnSizeChanged.
			if (VisibleWidth == 0 && VisibleHeight == 0)
			{
				VisibleWidth = this.ActualWidth;
				VisibleHeight = this.ActualHeight;
				CalculateViewSize();
			}
			ScrollOwner.SizeChanged +=OnSizeChanged;
			var layer = AdornerLayer.GetAdornerLayer(this);
			layer.Add(_Cursor);
		}

		/// <summary>
		/// Visible area is the ScrollViewer's size minus its scrollbars' thickness; if either
		/// scrollbar is missing from its visual tree, the previous size is kept.
		/// </summary>
		void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{	
			var vertical = XamlUtil.VisualTreeFind<ScrollBar>(ScrollOwner, o => o.Orientation == Orientation.Vertical);
			var horizontal = XamlUtil.VisualTreeFind<ScrollBar>(ScrollOwner, o => o.Orientation == Orientation.Horizontal);
			if (vertical == null || horizontal == null)
				return;
			VisibleWidth = ScrollOwner.ActualWidth - vertical.ActualWidth;
			VisibleHeight = ScrollOwner.ActualHeight - horizontal.ActualHeight;
			CalculateViewSize();
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// The glyph is rebuilt only while FontChanged has at least one handler.
			if (e.Property.Name == DotNetUtil.GetMemberName(() => FontSize) && FontChanged != null)
				SetStandartGlyph();
			base.OnPropertyChanged(e);
		}

		internal void SetStandartGlyph()
		{
			// Measures "o" in the renderer's font at the current FontSize; assigning it raises
			// FontChanged before the viewport is recomputed.
			StandartGlyph = new FormattedText("o", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, TextRender.Font, FontSize, Brushes.Black);
			CalculateViewSize();
		}

		/// <summary>
		/// Viewport sizes are truncated to whole cells: 300 pixels with a 16-pixel glyph gives 18
		/// lines. The vertical extent becomes the line count; the horizontal extent changes only
		/// through SetExtentWidth.
		/// </summary>
		internal void CalculateViewSize()
		{
			if (StandartGlyph == null) return;
			ViewportHeight = (int)(VisibleHeight / StandartGlyph.Height);
			ViewportWidth = (int)(VisibleWidth / StandartGlyph.Width);
			if (TextRender.Text != null)
			{
				RenderText();
				SetExtentHeight(TextRender.Text.LineCount);
			}
		}

		internal void RenderText()
		{
			InvalidateVisual();
		}


		protected override void OnRender(DrawingContext drawingContext)
		{
			TextRender.RenderUI(drawingContext);
			base.OnRender(drawingContext);
		}



		#region IScrollInfo Members

		public ScrollViewer ScrollOwner { get; set; }
		public bool CanHorizontallyScroll { get; set; }
		public bool CanVerticallyScroll { get; set; }
		public double ViewportHeight { get; set; }
		public double ViewportWidth { get; internal set; }
		double _horizontalOffset;

		public double HorizontalOffset { get { return _horizontalOffset; } }
		/// <summary>
		/// The upper bound is checked before the lower, so when the viewport exceeds the extent the
		/// offset ends at 0.
		/// </summary>
		public void SetHorizontalOffset(double offset)
		{
			// The +1 allows one cell past the point where the end meets the viewport edge.
			// Example: extent 100 and viewport 18 give a maximum of 83.
			double maxOffset = ExtentWidth - ViewportWidth + 1;

			if (offset > maxOffset) offset = maxOffset;
			if (offset < 0) offset = 0;
			_horizontalOffset = offset;
			RenderText();
			ScrollOwner.InvalidateScrollInfo();
			_Cursor.InvalidateVisual();
		}
		double _verticalOffset;
		public double VerticalOffset { get { return _verticalOffset; } }
		/// <summary>
		/// Same clamping as SetHorizontalOffset, in lines.
		/// </summary>
		public void SetVerticalOffset(double offset)
		{
			double maxOffset = ExtentHeight - ViewportHeight + 1;
			if (offset > maxOffset) offset = maxOffset;
			if (offset < 0) offset = 0;
			_verticalOffset = offset;
			RenderText();
			ScrollOwner.InvalidateScrollInfo();
			_Cursor.InvalidateVisual();
		}
		public double ExtentHeight { get; private set; }
		internal void SetExtentHeight(double value)
		{
			ExtentHeight = value;
			ScrollOwner.InvalidateScrollInfo();
		}
		public double ExtentWidth
		{ get; private set; }
		internal void SetExtentWidth(double value)
		{
			ExtentWidth = value;
			ScrollOwner.InvalidateScrollInfo();
		}


		/// <summary>
		/// Line and wheel scrolling move one cell per call; page scrolling moves by the viewport
		/// size.
		/// </summary>
		public void LineDown()
		{
			SetVerticalOffset(_verticalOffset + 1);
		}

		public void LineLeft()
		{
			SetHorizontalOffset(_horizontalOffset - 1);
		}

		public void LineRight()
		{
			SetHorizontalOffset(_horizontalOffset + 1);
		}

		public void LineUp()
		{
			SetVerticalOffset(_verticalOffset - 1);
		}

		/// <summary>
		/// Returns the rectangle unchanged without scrolling, so bring-into-view requests have no
		/// effect.
		/// </summary>
		public Rect MakeVisible(Visual visual, Rect rectangle)
		{
			return rectangle;
		}

		public void MouseWheelDown()
		{
			SetVerticalOffset(_verticalOffset + 1);
		}

		public void MouseWheelLeft()
		{
			SetHorizontalOffset(_horizontalOffset - 1);
		}

		public void MouseWheelRight()
		{
			SetHorizontalOffset(_horizontalOffset + 1);
		}

		public void MouseWheelUp()
		{
			SetVerticalOffset(_verticalOffset - 1);
		}

		public void PageDown()
		{
			SetVerticalOffset(_verticalOffset + ViewportHeight);
		}

		public void PageLeft()
		{
			SetHorizontalOffset(_horizontalOffset - ViewportWidth);
		}

		public void PageRight()
		{
			SetHorizontalOffset(_horizontalOffset + ViewportWidth);
		}

		public void PageUp()
		{
			SetVerticalOffset(_verticalOffset - ViewportHeight);
		}

		#endregion

		#region Control Layout Methods

		/// <summary>
		/// Before a glyph exists, infinite dimensions become 268 pixels because WPF rejects an
		/// infinite desired size; otherwise the desired size is the extent in cells times the glyph
		/// size.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			if (TextRender == null || StandartGlyph == null)
			{
				if (availableSize.Height == double.PositiveInfinity)
					availableSize.Height = 268;
				if (availableSize.Width == double.PositiveInfinity)
					availableSize.Width = 268;
				return availableSize;
			}
			Size size = new Size(ExtentWidth * StandartGlyph.Width, ExtentHeight * StandartGlyph.Height);
			return size;
		}

		/// <summary>
		/// The Grid arranges its children in the full final size, and exactly that size is claimed.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			var size = finalSize;
			base.ArrangeOverride(size);
			return size;
		}
		#endregion
	}
}
