/*
 * Makes a rigidbody trail a target along its recorded path. Update appends the target position
 * each frame, and FixedUpdate drops waypoints that have been reached and steers toward the oldest
 * remaining one. The path is cleared when the component is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class Follow : MonoBehaviour
{
    public Transform TargetTF;
    Rigidbody Rig;
    List<Vector3> PosList = new List<Vector3>();
    void Awake()
    {
        Rig = GetComponent<Rigidbody>();
    }
    void OnDisable()
    {
        PosList.Clear();
    }
    private void Update()
    {
        if (TargetTF)
            PosList.Add(new Vector3(TargetTF.position.x, TargetTF.position.y, TargetTF.position.z));
    }
    void FixedUpdate()
    {
        if (TargetTF)
        {
            // A waypoint counts as reached within 0.2 units.
            while (PosList.Count > 0 && Vector3.Distance(transform.position, PosList[0]) < 0.2)
            {
                PosList.RemoveAt(0);
            }
            if (PosList.Count > 0)
            {
                if (PosList.Count > 0)
                    Rig.velocity = Vector3.Lerp(Rig.velocity, (new Vector3(PosList[0].x - transform.position.x, 0, PosList[0].z - transform.position.z)).normalized*10, 1);
                else
                    Rig.velocity = Vector3.Lerp(Rig.velocity, Vector3.zero, 1);
            }
            else
            {
                // With no waypoints left, seeds the queue with the current target position.
                PosList.Add(TargetTF.position);
            }
        }
    }
}
