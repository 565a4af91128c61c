/*
 * Flies a set of coin images from originalPoint to targetPoint along curves, each bending through
 * its own random control point. StartAnimation rebuilds four parallel per-coin lists indexed like
 * _animateCoins, then a coroutine releases the coins 0.01 seconds apart; Update advances each
 * released coin and hides it on arrival.
 */
using System.Collections;
using System.Collections.Generic;
using Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIAnimatedCoins : MonoBehaviour
{
    public RectTransform originalPoint;
    public RectTransform targetPoint;
    public Image[] _animateCoins;

    List<bool> _runBezierCurve = new List<bool>();
    List<Vector3> _controlPoints = new List<Vector3>();
    List<float> _currentProgress = new List<float>();
    List<float> _stepUpdateRate = new List<float>();

    void Update()
    {
        for(int i=0;i<_animateCoins.Length;i++)
        {
            // The Count check skips coins until StartAnimation has filled the lists.
            if(_runBezierCurve.Count > i && _runBezierCurve[i])
            {
                _animateCoins[i].transform.localPosition = Vector3.zero + 
                    Math.CalculateCubicBezierPoint(_currentProgress[i], originalPoint.localPosition, _controlPoints[i], targetPoint.localPosition);
                
                // Position is set before progress advances, and the step grows by 0.0005 per frame
                // up to 0.04, so a coin starting at step 0.02 arrives after 36 frames and one at
                // 0.04 after 25.
                _currentProgress[i] += _stepUpdateRate[i];
                _stepUpdateRate[i] += 0.0005f;
                if(_stepUpdateRate[i] > 0.04f)
                {
                    _stepUpdateRate[i] = 0.04f;
                }
                if(_currentProgress[i] >= 1)
                {
                    _currentProgress[i] = 0;
                    _stepUpdateRate[i] = Random.Range(0.02f, 0.04f);
                    _runBezierCurve[i] = false;
                    _animateCoins[i].gameObject.SetActive(false);
                    // Only the first coin plays the arrival sound, once per run.
                    if(i == 0)
                    {
                        SoundManager.GetInstance().PlayCoinAudio();
                    }
                }
            }
        }
    }
    public void StartAnimation()
    {
        _runBezierCurve.Clear();
        _currentProgress.Clear();
        _stepUpdateRate.Clear();
        _controlPoints.Clear();

        for(int i=0;i<_animateCoins.Length;i++)
        {
            _runBezierCurve.Add(false);
            _currentProgress.Add(0);
            _stepUpdateRate.Add(Random.Range(0.02f, 0.04f));
        }

        //设置控制点
        for(int i=0;i<_animateCoins.Length;i++)
        {
            // Each control point lies 300 to 1000 units from the origin at a random angle; for
            // example, angle 0 and diff 500 put it 500 units to the right.
            float angle = Random.Range(0f, 360f);
            float diff = Random.Range(300f, 1000f);
            float x = Mathf.Cos((angle)* 3.14f / 180.0f) * diff;
            float y = Mathf.Sin((angle)* 3.14f / 180.0f) * diff;
            _controlPoints.Add(new Vector3(originalPoint.localPosition.x + x, originalPoint.localPosition.y + y, 0));
        }
        RunBezierAnimation();
        SoundManager.GetInstance().PlayChallengeSuccess();
    }

    private void RunBezierAnimation()
    {
        StartCoroutine("DelayRunAction");
    }

    private IEnumerator DelayRunAction()
    {
        for(int i=0;i<_animateCoins.Length;i++)
        {
            _runBezierCurve[i] = true;
            _animateCoins[i].gameObject.SetActive(true);
            yield return new WaitForSeconds(0.01f);
        }
    }
}
