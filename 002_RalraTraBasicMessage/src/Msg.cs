namespace RalraTra.Basic.Message
{
    /// <summary>
    /// A message for a channel: a text with its format arguments and a severity.
    /// </summary>
    public class Msg
    {
        private readonly string _text;
        private readonly object[] _args;

        public Msg(MessageSevirity sevirity, string text, params object[] args)
        {
            Sevirity = sevirity;
            _text = text;
            _args = args;
        }

        public MessageSevirity Sevirity { get; private set; }

        /// <summary>
        /// The text with its arguments filled in.
        /// </summary>
        public string TextFormatted
        {
            get { return _args == null || _args.Length == 0 ? _text : string.Format(_text, _args); }
        }
    }
}
