// Stand-in for the Tenjin SDK's component base class (BaseTenjin); the static Tenjin factory is the
// game's own (src/Tenjin.cs).
using UnityEngine;

public abstract class BaseTenjin : MonoBehaviour
{
    public abstract void Init(string apiKey);

    public abstract void Init(string apiKey, string sharedSecret);

    public abstract void Connect();

    public abstract void SendEvent(string eventName, string eventValue);
}
