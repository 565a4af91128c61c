/*
 * Moves three groups of background buildings up and down forever with DOTween, and shows or hides
 * all of them on HIDE_ITEM messages. Each building gets its own looping sequence of two
 * four-second local Y moves. The listener is added at Start and removed in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using Scripts.GameLogic.Managers;
using Scripts.Core.Message;

/// <summary>
/// 3D场景上背景建筑物动作控制
/// </summary>
public class UIBuildingMoving : MonoBehaviour
{
    public GameObject[] buildings1;
    public GameObject[] buildings2;
    public GameObject[] buildings3;

    public float mSpeed = 0.06f;

    void Start()
    {
        for (int i = 0; i < buildings1.Length; i++)
        {
            Sequence sequence = DOTween.Sequence();
            // The first leg starts from wherever the building sits, and each loop restarts the
            // sequence. Group 1 travels between -200 and -300, group 2 between 0 and 100, and
            // group 3 between -100 and -200.
            sequence.Append(buildings1[i].transform.DOLocalMoveY(-200, 4));
            sequence.Append(buildings1[i].transform.DOLocalMoveY(-300, 4));
            // A loop count of -1 repeats the sequence until it is killed.
            sequence.SetLoops(-1);
        }

        for (int i = 0; i < buildings2.Length; i++)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(buildings2[i].transform.DOLocalMoveY(0, 4));
            sequence.Append(buildings2[i].transform.DOLocalMoveY(100, 4));
            sequence.SetLoops(-1);
        }
        for (int i = 0; i < buildings3.Length; i++)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(buildings3[i].transform.DOLocalMoveY(-100, 4));
            sequence.Append(buildings3[i].transform.DOLocalMoveY(-200, 4));
            sequence.SetLoops(-1);
        }

        MessageHandler.Instance.addListener<bool>(Messages.HIDE_ITEM, ToggleBuildings);

    }

    private void OnDestroy()
    {
        MessageHandler.Instance.removeListener<bool>(Messages.HIDE_ITEM, ToggleBuildings);
    }

    private void ToggleBuildings(params object[] objs)
    {
        // Expects exactly one argument, a bool; any other count is ignored, and a non-bool first
        // argument makes the cast throw.
        if(objs == null || objs.Length != 1)
        {
            return;
        }
        bool visible = (bool)objs[0];

        for (int i = 0; i < buildings1.Length; i++)
        {
            buildings1[i].gameObject.SetActive(visible);
        }
        for (int i = 0; i < buildings2.Length; i++)
        {
            buildings2[i].gameObject.SetActive(visible);
        }
        for (int i = 0; i < buildings3.Length; i++)
        {
            buildings3[i].gameObject.SetActive(visible);
        }
    }
}
