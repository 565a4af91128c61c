/*
 * Exposes a single action, BombBlockTriggered, which broadcasts the bomb-block message through
 * MessageHandler. Awake overwrites the cached instance with the scene component.
 */
using Scripts.Core.Message;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SkillManager : MonoBehaviour
{
    private static SkillManager _instance = null;
    public static SkillManager Instance
    {
        get
        {
            if (ReferenceEquals(_instance, null))
            {
                _instance = new SkillManager();
            }
            return _instance;
        }
    }

    private SkillManager()
    {
    }

    void Start ()
    {
	}
    public void Init()
    {
    }

    void Awake()
    {
        _instance = this;
    }

    public void BombBlockTriggered()
    {
        // Sent with no arguments, so listeners get only the message itself.
        MessageHandler.Instance.notify(Messages.BOMB_BLOCK_TRIGGERED);
    }
}
