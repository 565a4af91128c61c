/*
 * Each frame eases the camera's z toward two units beyond the player snake's main ball over about
 * 0.5 seconds, leaving x and y unchanged.
 */
using UnityEngine;

namespace Scripts.UI
{
	public class SkinFollowCamera : MonoBehaviour
	{
		private float currentVelocity = 0;
		void Start()
		{

		}

		void OnDestroy()
		{
		}
		void Update()
		{
			if (SnakeManager.Instance.GetPlayerSnake().MainBall != null)
			{
				var targetZ = Mathf.SmoothDamp(transform.position.z, SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.z + 2, ref currentVelocity, 0.5f);
				transform.position = new Vector3(transform.position.x, transform.position.y, targetZ);
			}
		}
	}
}
