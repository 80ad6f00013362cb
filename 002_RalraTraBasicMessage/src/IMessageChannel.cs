namespace RalraTra.Basic.Message
{
    /// <summary>
    /// A place where messages are shown or sent, e.g. a message box.
    /// </summary>
    public interface IMessageChannel
    {
        void SendMessage(Msg msg);

        string Name { get; }
    }
}
