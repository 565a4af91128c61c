/*
 * Pooled singleton that hands out balls flagged as AI balls and parented under ballsRoot. Awake
 * keeps the first instance and destroys the game object of any later one, and OnDestroy clears the
 * static field only for the kept instance.
 */
namespace SnakeBalls
{
	using UnityEngine;
	using UniPool;
	
	
	/// <summary>
	/// 这个类用来管理AIBall的创建，从对象池中取出小球
	/// </summary>
	[AddComponentMenu("SnakeBalls/AIBallFactory")]
	public class AIBallFactory : Pool<Ball> 
	{
		public Transform ballsRoot;
		private static AIBallFactory instance;
		public static AIBallFactory Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// 工厂创造AIBall的接口
		/// </summary>
		/// <returns>The ball.</returns>
		public SnakeBalls.Ball CreateBall()
		{
			Ball ball = CreatePoolInstance ();
            ball.IsAISnake = true;
			// Passing false keeps the pooled ball's local position, rotation and scale under the
			// new parent.
			ball.transform.SetParent (ballsRoot , false);
			return ball;
		}
		

		protected override void Awake () 
		{

			if (instance == null)
			{
				instance = this;
                base.Awake();
			} else {
				Debug.LogWarning ("A singleton can only be instantiated once!");
				Destroy (this.gameObject);
			}
		}
		
		void OnDestroy()
		{
			if (instance == this) {
				instance = null;
			}
		}

	}
}
