/*
 * Shows each message as a modal OK box titled with the product name, and picks the icon from the
 * message's severity.
 */
namespace RalraTra.ClientWpf.Util
{
    using System.Windows;
    using RalraTra.Basic.Message;
    using RalraTra.Basic.Util;

    public class MessageChannelMessageBox : IMessageChannel
    {
        public void SendMessage(Msg msg)
        {
            // Any severity other than error, warning or info keeps no icon.
            var messageBoxImage = MessageBoxImage.None;
            if (msg.Sevirity == MessageSevirity.Error) messageBoxImage = MessageBoxImage.Hand;
            if (msg.Sevirity == MessageSevirity.Warning) messageBoxImage = MessageBoxImage.Exclamation;
            if (msg.Sevirity == MessageSevirity.Info) messageBoxImage = MessageBoxImage.Asterisk;

            MessageBox.Show(msg.TextFormatted, GlobalsBasic.Instance.ProductName, MessageBoxButton.OK, messageBoxImage);
        }

        public string Name
        {
            get { return typeof (MessageBox).ToString(); }
        }
    }
}
