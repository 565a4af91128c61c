/*
 * Holds the device identifier for other managers. Init copies Unity's
 * SystemInfo.deviceUniqueIdentifier, and until then DeviceId is empty. Instance returns the object
 * set in Awake, or builds one with new if none has woken yet. The DeviceIDFA getter always returns
 * an empty string; its setter only stores the value.
 */
using UnityEngine;
using Scripts.GameLogic.Managers;

public class DeviceManager : MonoBehaviour
{
    private static DeviceManager _instance = null;

    private string _deviceId = string.Empty;
    private string _deviceIdfa = string.Empty;

    private DeviceManager() {
    }

	// Use this for initialization
	void Start () {
	}

    public void Init()
    {
        _deviceId = SystemInfo.deviceUniqueIdentifier;
    }

    private void DeviceUUID(string id) {
    }

    private void GetIDFA(string id) {
    }

    private void VersionCode(string versionCode) {
    }
        
    void Awake() {
        _instance = this;
    }

    public static DeviceManager Instance {
        get {
            if (ReferenceEquals(_instance, null)) {
                _instance = new DeviceManager();
            }
            return _instance;
        }
    }

    public string DeviceId {
        get
        {
            return _deviceId;
        }
        set
        {
            _deviceId = value;
        }
    }

    public string DeviceIDFA {
        get
        {
            return string.Empty;
        }
        set
        {
            _deviceIdfa = value;
        }
    }
}
