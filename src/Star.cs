/*
 * Pooled star effect; SetPosition snaps it onto a parent transform's origin.
 */
using UnityEngine;
using UniPool;

public class Star : PoolInstance 
{	
	void Start () 
	{	
	}
	
	void Update () 
	{	
	}	
	public void SetPosition(Transform parent)
	{
		transform.SetParent(parent, true);
		transform.localPosition = Vector3.zero;
	}
}
