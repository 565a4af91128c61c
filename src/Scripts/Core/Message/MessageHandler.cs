namespace Scripts.Core.Message
{
    /// <summary>
    /// The game's one message bus: listeners and senders share this instance.
    /// </summary>
    public class MessageHandler : MessageHandlerDelegate<Messages>
    {
        private static MessageHandler _instance;

        public static MessageHandler Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MessageHandler();
                }
                return _instance;
            }
        }
    }
}
