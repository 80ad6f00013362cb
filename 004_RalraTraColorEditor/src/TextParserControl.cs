/*
 * Hosts the colored text editor as a WPF user control. A new ColorText value is passed to the
 * inner canvas's text renderer, which moves its change subscription to the new text, resets
 * extents and scroll offsets, and rerenders. The constructor gives the canvas the scroll viewer as
 * its scroll owner.
 */
using RalraTra.ColorEditor.Control;
using RalraTra.ColorEditor.LineText;
using RalraTra.Basic.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace RalraTra.ColorEditor
{
    /// <summary>
    /// Interaction logic for TextParserControl.xaml
    /// </summary>
    public partial class TextParserControl : UserControl
    {
        public TextParserControl()
        {
            InitializeComponent();
            UIC.ScrollOwner = ScrollView;
        }

        public IEditableColorText ColorText
        {
            get { return (IEditableColorText)GetValue(ColorTextProperty); }
            set { SetValue(ColorTextProperty, value); }
        }

        public bool SyntaxOk
        {
            get { return (bool)GetValue(SyntaxOkProperty); }
            set { SetValue(SyntaxOkProperty, value); }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Matched by property name. Setting the same text instance again does nothing, because
            // the renderer's Text setter returns early when the value is unchanged.
            if (e.Property.Name == DotNetUtil.GetMemberName(() => ColorText))
            {
                UIC.TextRender.Text = (IEditableColorText)e.NewValue;
            }
            base.OnPropertyChanged(e);
        }

        public static readonly DependencyProperty ColorTextProperty =
            DependencyProperty.Register("ColorText", typeof(IEditableColorText), typeof(TextParserControl));
        /// <summary>
        /// SyntaxOk defaults to true, so a fresh control reports valid syntax until something sets
        /// it.
        /// </summary>
        public static readonly DependencyProperty SyntaxOkProperty =
            DependencyProperty.Register("SyntaxOk", typeof(bool), typeof(TextParserControl), new PropertyMetadata(true));
    }
}
