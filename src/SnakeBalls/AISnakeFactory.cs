/*
 * Pooled singleton that hands out balls parented under ballsRoot, without the AI flag that
 * AIBallFactory sets. Only the first instance registers and runs the pool's Awake; later ones
 * destroy their game object.
 */
namespace SnakeBalls
{
	using UnityEngine;
	using UniPool;
	
	
	
	/// <summary>
	/// This class is used to manage creation of Ball
	/// </summary>
	[AddComponentMenu("SnakeBalls/AISnakeFactory")]
	public class AISnakeFactory : Pool<Ball> 
	{
		public Transform ballsRoot;
		private static AISnakeFactory instance;
		public static AISnakeFactory Instance
		{
			get
			{
				return instance;
			}
		}

		
		public Ball CreateBall()
		{
			Ball ball = CreatePoolInstance ();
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
			// Only the registered instance clears the static field, so destroying a duplicate
			// leaves it intact.
			if (instance == this) {
				instance = null;
			}
		}

	}
}
