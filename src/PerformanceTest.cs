/*
 * Measures draw-call throughput in a camera's post-render callback over several frames. The first
 * callback only moves the state on. Each later one draws the mesh in batches until about 16 ms are
 * spent, adding to running totals. After more than ten measured frames it turns the totals into a
 * score and a quality tier, sets testDone for other code to poll, and disables itself.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Object = UnityEngine.Object;

public class PerformanceTest : MonoBehaviour {  
    public Mesh mesh;
    public Material mat;
    [NonSerialized]
    public float testScore = 0;  
    [NonSerialized]  
    public PerformanceQuality quality;  
    [NonSerialized]  
    public Boolean testDone = false;

    /// <summary>
    /// Running totals across every measured frame; the score is their ratio.
    /// </summary>
    private int _totalDrawTimes = 0;  
    private double _totalDrawMilliseconds = 0;  
    /// <summary>
    /// 0 waits one frame, 1 measures, 2 is finished and falls through to default.
    /// </summary>
    private int _state = 0;  
    private int _frameCount = 0;
    
    void OnPostRender()  
    {  
        switch (_state)  
        {  
            case 0:  
            {  
                //等待渲染端准备好渲染文字  
                _state = 1;  
                break;  
            }  
            case 1:  
            {
                // DrawMeshNow draws with whichever pass is currently set, so the material must be
                // bound first.
                mat.SetPass(0);
                int totalTimes = 0;  
                double totalMs = 0;  
                Stopwatch sw = new Stopwatch();  
                for (int i = 0; i < 1000; i++)  
                {  
                    sw.Restart();                      
                    for (int j = 0; j < 100; j++)  
                    {  
                        Graphics.DrawMeshNow(mesh, new Vector3(0,0,-10000), Quaternion.identity);
                        totalTimes++;  
                    }  
                    sw.Stop();  
                    totalMs += sw.Elapsed.TotalMilliseconds;  
                    // The limit is checked only after a whole batch, so a frame draws in steps of
                    // 100 and can run past 16 ms.
                    if (totalMs > 16)  
                    {  
                        break;  
                    }  
                }  
                _totalDrawTimes += totalTimes;  
                _totalDrawMilliseconds += totalMs;  
                _frameCount++;

                // The test ends on the eleventh measured frame.
                if (_frameCount > 10)  
                {  
                    // Draws per millisecond: 5500 draws in 110 ms gives 50.
                    testScore = (float)(1f * (_totalDrawTimes) / _totalDrawMilliseconds);  
                    quality = CalculatePerformanceQuality();  
                    testDone = true;
                    UnityEngine.Debug.LogFormat("Performance\u00A0test\u00A0draw\u00A0mesh\u00A0time(MS):\u00A0{0},\u00A0draw\u00A0times:\u00A0{1},\u00A0score:\u00A0{2}",  _totalDrawMilliseconds/10, _totalDrawTimes/10, testScore);  
                    _state = 2;  
                    this.enabled = false;

                }
                break;  
            }  
            default:  
                break;  
        }  
    }

    PerformanceQuality CalculatePerformanceQuality()  
    {  
        // Below 50 is Low, 50 up to just under 70 is Medium, 70 and above is High, so exactly 50
        // is Medium.
        if (testScore < 50)  
        {  
            return PerformanceQuality.Low;  
        }  
        else if (testScore < 70)  
        {  
            return PerformanceQuality.Medium;  
        }  
        else  
        {  
            return PerformanceQuality.High;  
        }  
    }  
}  
