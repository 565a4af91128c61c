namespace Scripts.Core.Message
{
    public class DelegateDef
    {
        // Every listener gets the notify arguments boxed in order.
        public delegate void Handler(params object[] args);
    }
}
