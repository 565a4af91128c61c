// Stand-in for the Tenjin SDK's Android implementation: no network.
public class AndroidTenjin : BaseTenjin
{
    public override void Init(string apiKey)
    {
    }

    public override void Init(string apiKey, string sharedSecret)
    {
    }

    public override void Connect()
    {
    }

    public override void SendEvent(string eventName, string eventValue)
    {
    }
}
