// Stand-in for the Tenjin SDK's Android implementation: no network, events are only recorded.
using System.Collections.Generic;

public class AndroidTenjin : BaseTenjin
{
    /// <summary>Not Tenjin API: the events sent so far, as "name=value", for tests.</summary>
    public readonly List<string> SentEvents = new List<string>();

    public override void Init(string apiKey)
    {
        this.apiKey = apiKey;
    }

    public override void Init(string apiKey, string sharedSecret)
    {
        this.apiKey = apiKey;
        this.sharedSecret = sharedSecret;
    }

    public override void Connect()
    {
    }

    public override void SendEvent(string eventName, string eventValue)
    {
        SentEvents.Add(eventName + "=" + eventValue);
    }
}
