using UnityEngine;
using System;
using System.Collections.Generic;
using SnakeBalls;
using UniUtilities;
using Random = UnityEngine.Random;
using Scripts.Core.Message;

namespace AISnakeBalls
{
	/// <summary>
	/// AI蛇的管理组件 这个组件就是用来管理AI蛇的 计算蛇的数据 渲染蛇的视图
	/// </summary>
	[AddComponentMenu("SnakeBalls/AISnake")]
	public class AISnake : BaseSnake
	{
		/// <summary>
		/// 设置蛇头方向的模式
		/// </summary>
		public ESnakeOrientationMode snakeOrientationMode;
		/// <summary>
		/// 一个设置用来让蛇头转向平滑
		/// </summary>
		public bool useSmoothForHeadDirection;

	    private float _deltaZ;
		/// <summary>
		/// 蛇的轨迹之间的分辨率
		/// </summary>
		[SerializeField]
		public	float trailResolution = 0.1f;
		/// <summary>
		/// /蛇头平滑的幅度
		/// </summary>
		public	float headDirectionSmoothTime = 0.05f;


	    private int _aiSnakeMinCount = 20;
	    private int _aiSnakeMaxCount = 30;

	    public float DeltaZ
	    {
		    get { return _deltaZ; }
		    set { _deltaZ = value; }
	    }


		void Start () 
		{
			_isAISnake = true;

			points = new List<Vector3>();
			balls = new List<Ball>();

		    // The skin index starts at 1, and Random.Range with int arguments excludes the top
		    // value, so the top is one past the skin count.
		    _skinId = Random.Range(1, SkinManager.Instance.GetAllSkins().Count + 1);

			MessageHandler.Instance.addListener(Messages.GAME_RESULT, OnResult);
            // Spawns at x in [-2,2] and z DeltaZ, with 20 to 29 balls, because the int upper bound
            // is exclusive.
            LaunchSnake(new Vector3(Random.Range(-2f,2f), -0.2f , _deltaZ),
                Random.Range(_aiSnakeMinCount, _aiSnakeMaxCount));
		}


		void OnDestroy()
		{
			if(eye != null)Destroy (eye.gameObject);

			MessageHandler.Instance.removeListener(Messages.GAME_RESULT,OnResult);
		}

		void OnResult(object[] args)
		{
			RefreshSnake ();
		}

		void LateUpdate () 
		{
            if(GameManager.isGameStart)
                UpdateSnake ();
        }

		public void ClearSnake()
		{
			Destroy (rankTextUI);
			Destroy (textUI);
			Destroy (nameTextUI);

			Destroy (eye.gameObject);
		}


		public float _lastHitTime = 0.0f;
        public override bool Hit(Ball ball, Block block,bool continueHit = false)
		{
            // The hit timer is reset even when the hit is rejected, which keeps GetOptimalPath
            // paused for another second.
            _lastHitTime = 0.0f;

			if( (CanHit(ball) == false && continueHit == false) || balls.Count == 0)
				return false;
			
			//Only update position,rotation, if snake previously moved
			UpdateSnake();
			
			//Store main ball position
			Vector3 oldHeadPos = Vector3.zero;

			if(balls.Count > 0)
			{
					// Takes the head ball out of the chain. The passed-in ball is replaced by the
					// head, and that head is what gets returned to the pool.
					oldHeadPos = balls[0].aiMovementController.Position_Visual;
					ball = balls[0];
					balls.RemoveAt(0);
			}
			

			
			// Losing the last ball kills the snake: its labels and eye are removed and
			// AI_SNAKE_DEAD is sent with SnakeId.
			if(balls.Count <= 0)
			{
				Destroy (rankTextUI);
				Destroy (textUI);
				Destroy (nameTextUI);
				Destroy (eye.gameObject);
                MessageHandler.Instance.notify<int>(Messages.AI_SNAKE_DEAD, SnakeId);
			}
			else
			{
				Vector3 mainBallPos = balls[0].aiMovementController.Position_Visual;

				Vector3 slideDir = (oldHeadPos - mainBallPos).normalized;

				int removeIndex = 0;
				// Trail points ahead of the new head, along the direction from the new head toward
				// the old one, are dropped so the body does not pull back to them.
				for (int i = 0; i < points.Count; i++) {
					
					if (Vector3.Dot (mainBallPos - points[i], slideDir) >= 0) {
						break;
					}
					removeIndex = i;
				}
				points.RemoveRange (0, removeIndex);       
				
				// Keeps the old head's x, so the chain shortens only in z.
				mainBallPos.x = oldHeadPos.x;
				
				
				balls[0].aiMovementController.Position_Physical = mainBallPos;
				
				//Then recalculate balls position
				points [0] = mainBallPos;
				
				UpdateSnake ();
				SetMainBall ();
            }
            OnSnakeLengthChange();
			ball.DestroyPoolInstance ();

			return true;
		}

		
		/// <summary>
		/// 更新蛇身上每个小球的位置信息
		/// </summary>
		public void UpdateSnake()
		{ 
			// Runs every LateUpdate while the game is on, so _lastHitTime grows by frame time.
			_lastHitTime += Time.deltaTime;
			
			if(points.Count>0)
			{
				//Replace snake head with first ball
				//Update Snake
				points[0] = mainBall.aiMovementController.Position_Visual;
				
				//Add Snake Head Points
				if(points.Count == 1)
				{
					// The trail needs at least two points; a new point is added only once the head
					// has moved trailResolution, for example 0.1.
					points.Add(points[0]);
				}
				else if((points[0]-points[1]).sqrMagnitude >= trailResolution*trailResolution)
				{
					points.Insert(1, points[0]);//insert second point after head
				}
				
				//Store old values
				float moveDistance   = Spacing; 
				int ballIndex        = 1;
				//ballIndex sequence 0 - head, 1, 2, 3 ...
				
				//Update Snake Orientation
				if(snakeOrientationMode == ESnakeOrientationMode.Static)
				{
					transform.up = Vector3.up;
				}
				//Rotate head to direction of movement
				else
				{
					Vector3 toPosNoZ = mainBall.aiMovementController.thisRigidBody.velocity;
					toPosNoZ.z = mainBall.aiMovementController.VerticalVelocity;
					toPosNoZ.y = 0;
					
					Vector3 headUpDir   = (toPosNoZ == Vector3.zero)? Vector3.forward : toPosNoZ;
					
					//Update head with smooth damp angle
					if(useSmoothForHeadDirection)
					{
						// Get the current angle
						float currentAngle = Angle2DUtility.Angle(mainBall.transform.forward);
						// get the destination angle
						float destAngle = Angle2DUtility.Angle(headUpDir);
						// interpolate between the 2 angles
						currentAngle = Mathf.SmoothDampAngle(currentAngle, destAngle, ref currentHeadAngleVelocity, headDirectionSmoothTime);
						
						// set the head direction to the new angle
						mainBall.transform.forward = Angle2DUtility.VectorFromAngle(currentAngle);
					}
					else
					{
						//Simple update
						mainBall.transform.up   = headUpDir;
					}
					
				}
				
				//Position each ball
				int pt=0;
				for(;pt<points.Count-1;pt++)
				{
					//We reached max number of balls, stop
					if(ballIndex>=balls.Count)
						break;
					
					Vector3 start          = points[pt];
					Vector3 end            = points[pt+1];
					
					float distanceBetween  = (end-start).magnitude;
					
					if(distanceBetween<=0)
						continue;
					
					Vector3 moveDir        = (end-start).normalized;
					
					Vector3 currentPos     = start;
					
					//Set the position of each ball
					for(int i=ballIndex;moveDistance<=distanceBetween && ballIndex<balls.Count;ballIndex++,moveDistance=Spacing)
					{ 
						currentPos          += (moveDir)*moveDistance;
						distanceBetween     -= moveDistance;
						
						Ball b = balls[ballIndex];
						
						b.transform.position = currentPos;
						
						
						Vector3 ballUpDir = Vector3.zero;
						
						if(snakeOrientationMode == ESnakeOrientationMode.Static)
						{
							ballUpDir = Vector3.up;
						}
						else
						{
							Ball prevBall = balls[ballIndex-1];
							Ball nextBall = null;
							
							switch(snakeOrientationMode)
							{
							case ESnakeOrientationMode.LookNextBall:
								nextBall = b;
								break;
							case ESnakeOrientationMode.FollowTangent:
								nextBall = (ballIndex > balls.Count-2)? b : balls[ballIndex+1];	
								break;	
							}
							
							Vector3 fromPos = prevBall.transform.position - nextBall.transform.position;
							
							ballUpDir       = (fromPos==Vector3.zero)? Vector3.up : fromPos;
							
						}
						
						// This sets the snake root's up, not the ball's, so only the last ball
						// placed decides the root's orientation.
						this.transform.up = ballUpDir;
					}
					
					moveDistance -= distanceBetween;
				}
				
				
				//Any balls left over go to tail position
				Vector3 lastPos = points[points.Count-1];
				for(int i=ballIndex;i<balls.Count;i++)
				{
					balls[i].transform.position = lastPos;
				}
				
				// Trail points past the one the last ball used are cut, so the trail stays only as
				// long as the body.
				pt++;
				
				//Chop off used trail
				if(pt<points.Count)
				{
					points.RemoveRange(pt, points.Count - pt);
				}

            }

            if (IsAccelerate)
            {
                _accelerateTime -= Time.deltaTime;
                if (_accelerateTime <= 0)
                    AccelerateEnd();
            }
		}

		/// <summary>
		/// Renumbers the balls by chain order and reapplies the skin using the current count; this
		/// runs on GAME_RESULT.
		/// </summary>
		public override void RefreshSnake()
		{
			for (int i = 0; i < Balls.Count; i++) {
				Balls [i].Id = i;
                Balls[i].ChangeSkin(_skinId, Balls.Count);
            }
		}



        /// <summary>
        /// Removes this snake's labels and eye, sends AI_SNAKE_DEAD, and gives the killer a speed
        /// boost.
        /// </summary>
        public override void SnakeKilledByOtherSnake(BaseSnake otherSnake)
        {
            Destroy(rankTextUI);
            Destroy(textUI);
            Destroy(nameTextUI);
            Destroy(eye.gameObject);
            MessageHandler.Instance.notify<int>(Messages.AI_SNAKE_DEAD, SnakeId);

            otherSnake.Accelerate();
        }
    }
}
