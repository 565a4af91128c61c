/*
 * Runs actions after a delay as coroutines on one scene instance, which Awake stores in a static
 * field for GetInstance. A second Awake logs an error and then replaces the stored instance.
 */
using System;
using System.Collections;
using UnityEngine;

public class DelayToInvoke : MonoBehaviour
{
    static DelayToInvoke instance = null;
    
    void Awake()
    {
        if (instance)
        {
            Debug.LogError("Constructor twice!!!");
        }
        instance = this;
    }

    public static IEnumerator DelayToInvokeDo(Action action, float delaySeconds) {
        yield return new WaitForSeconds(delaySeconds);
        // The action runs on the first frame after the delay has passed in scaled game time.
        action();
    }

    public void DelayToCall(Action action, float delayTime)
    {
        StartCoroutine (DelayToInvokeDo (action, delayTime));
    }

    public static DelayToInvoke GetInstance()
    {
        return instance;
    }
    ///<summary>
    /// Stops all coroutines of this object. 
    ///</summary>
    public void StopCoroutines(){
        // Cancels every pending DelayToCall action started on this instance.
        StopAllCoroutines();
    }
}
