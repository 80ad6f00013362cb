/*
 * Serial entry dialog. After initialization, a worker thread waits 200 ms and then asks the UI
 * dispatcher to bring the window to the front. Once the content has rendered, the serial text box
 * is selected and focused.
 */
using System.Windows;

namespace RalraTra.SelreNo.Activate
{
	/// <summary>
	/// Interaction logic for EnterSerial.xaml
	/// </summary>
	public partial class EnterSerial : Window
	{
		public EnterSerial()
		{
			Initialized += Window_Initialized;
			ContentRendered += Window_ContentRendered;
			InitializeComponent();
		}

		private void Window_Initialized(object sender ,System.EventArgs e)
		{
			// The delay lets the window appear first. Dispatcher.Invoke is needed because window
			// methods must run on the UI thread.
			var thread = new System.Threading.Thread(() =>
			{
				System.Threading.Thread.Sleep(200);
				Dispatcher.Invoke(() => BringToFront());
			});
			thread.Start();
		}

		private void BringToFront()
		{
			Activate();
			// Setting Topmost on and then off raises the window above others without leaving it
			// pinned on top.
			Topmost = true; // important
			Topmost = false; // important
			Focus(); // important
		}

		private void Window_ContentRendered(object sender, System.EventArgs e)
		{
			txtSerial.SelectAll();
			txtSerial.Focus();
		}

		private void btnDialogOk_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult closes the window and makes ShowDialog return true.
			DialogResult = true;
		}
	}
}
