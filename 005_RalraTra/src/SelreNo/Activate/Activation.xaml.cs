/*
 * Code-behind for the activation window with a hidden click sequence: a, then c, then t runs the
 * view model's ShowIdListCommand.
 */
using System.Windows;
using System.Windows.Input;

namespace RalraTra.SelreNo.Activate
{
    /// <summary>
    /// Interaction logic for Activation.xaml
    /// </summary>
    public partial class Activation : Window
    {
        public Activation()
        {
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Tracks progress through the sequence: 0 is none, 1 is after a, 2 is after a then c.
        /// </summary>
        private int act = 0;

        private void a_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A second click on a toggles back to 0, so a-a-c-t does not open the list.
            act = act == 0 ? 1 : 0;
            // Handled stops later bubbling handlers, such as the reset in StackPanel_MouseDown,
            // from clearing act.
            e.Handled = true;
        }

        private void c_MouseDown(object sender, MouseButtonEventArgs e)
        {
            act = act == 1 ? 2 : 0;
            e.Handled = true;
        }

        private void t_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (act == 2 && DataContext is ActivationVM vm)
                vm.ShowIdListCommand.Execute(null);
        }

        /// <summary>
        /// A click anywhere else that reaches this handler restarts the sequence.
        /// </summary>
        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            act = 0;
        }
    }
}
