/*
 * Empty Unity component: its Start does nothing and it adds no behaviour.
 */
using UnityEngine;
using SnakeBalls;
using UnityEngine.SceneManagement;

public class Bar_Collider : MonoBehaviour {

	void Start () {
		
	}

}
