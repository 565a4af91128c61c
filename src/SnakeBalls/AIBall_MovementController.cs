/*
 * Steers one ball of an AI snake by writing its rigidbody velocity on each movement step while
 * active. Steps run in FixedUpdate when Physics.autoSimulation is on and in Update otherwise, and
 * Update also times how long the snake's main ball has barely moved along z. Every fifth step, if
 * the snake has gone over a second since its last hit, GetOptimalPath sets a target x from the
 * nearest map row. Sideways speed grows with the distance to that target and flips when the snake
 * is stuck, while z speed follows the player snake's and is exposed through VerticalVelocity.
 */
using UnityEngine;
using System;
using Scripts.Core.Message;
using AISnakeBalls;

namespace SnakeBalls
{
	/// <summary>
	/// AIBall的控制器组件，用于管理AIBall的运动
	/// </summary>
	[AddComponentMenu ("SnakeBalls/AIBall_MovementController")]
	public class AIBall_MovementController : MonoBehaviour 
	{
		public BaseSnake aiSnake;

		public SphereCollider sphereCollider;
		public Rigidbody thisRigidBody;

		private static float dragStartHorizontalPosition;

        // 为了实现平滑过渡的一个中间变量
		private float currentHorizontalSmoothVelocity;
		private float currentVerticalSmoothVelocity;
		private float lastCommand_NextHorizontal = 0f;
		private float currentVerticalVelocity;
		/// <summary>
        /// aiBall的位置
		/// </summary>
		public Vector3 Position_Physical
		{
			get
			{
				return transform.position;
			}
			set
			{
				transform.position = value;
			}
		}
		/// <summary>
		/// Returns the same transform position as Position_Physical.
		/// </summary>
		public Vector3 Position_Visual
		{
			get
			{
				return  transform.position;
			}
		}

        // 记录aiball重力方向的速度
		public float VerticalVelocity
		{
			get
            {
                return currentVerticalVelocity;
			}
		}

		private bool active;
		public bool Active
		{
			set
			{
				active = value;
				if (active)
				{
                    // 确保当前的这个Behaviour处于启用状态
                    enabled = true;
				}
                else
                {
                    enabled = false;
                }
            }
			get
			{
				return active;
			}
		}
		
		/// <summary>
		/// Enabling makes the body dynamic and the collider solid, and OnDisable reverses both, so
		/// the Active setter switches physics on and off by toggling enabled.
		/// </summary>
		void OnEnable()
		{
			// 激活这个物体
			thisRigidBody.isKinematic = false;
			sphereCollider.isTrigger = false;
			lastCommand_NextHorizontal = Position_Visual.x;
			currentVerticalSmoothVelocity = 0f;
			currentVerticalVelocity = 0f;
        }

		void OnDisable()
		{
			thisRigidBody.isKinematic = true;
			sphereCollider.isTrigger = true;
		}


        // 记录aiball要去的坐标
        private float _destPosX;
        private int _frameCount;
        // 记录aiball卡住的状态
		private float _stuckTime; 
        // 记录aiball上一刻的坐标
        private float _prePos; 
		
		void Update () 
		{
			// Compares the position of the snake's main ball, not this ball, with its z from the
			// previous frame. A change under 0.05 adds to _stuckTime; any larger change resets it.
			if(Math.Abs(_prePos - aiSnake.MainBall.transform.position.z) < 0.05f)
				_stuckTime += Time.deltaTime;
			else
				_stuckTime = 0;

			_prePos = aiSnake.MainBall.transform.position.z;

            // Only one of Update and FixedUpdate steps movement, chosen by Physics.autoSimulation,
            // so no step is applied twice.
            if (Physics.autoSimulation)
                return;

			if (active) 
			{
				UpdateMovement (Time.deltaTime);
			}
		}

        /// <summary>
        /// 物理系统的逻辑更新
        /// </summary>
 		void FixedUpdate()
		{
			if (!Physics.autoSimulation)
				return;
			
			if (active) 
			{
				UpdateMovement (Time.deltaTime);
			}
        }

        /// <summary>
        /// 分析aiball前面的路程
        /// </summary>
        /// <returns>The optimal path.</returns>
		Vector3 GetOptimalPath()
		{
			// The first pass picks the row whose z, offset by 0.5, is nearest the main ball. With
			// no map entries the method returns Vector3.zero.
			float minZ = 300f;
			int row = 0;
			foreach (var v in GameManager.mapInfos)
			{
				float dz = Math.Abs(v.pos.z - 0.5f - aiSnake.MainBall.transform.position.z);
				if (dz < minZ)
				{
					row = v.row;
					minZ = dz;
				}
			}
			minZ += 3;
			int maxScore = -100;
			float minDeltaX = 10;
			Vector3 pos = Vector3.zero;
			foreach (var v in GameManager.mapInfos)
			{
				if (v.row == row)
				{
					// Scores: empty 0, a block minus its number, food its number, and a star block
					// 100 when the snake has more balls than its number, otherwise 0. Ties go to
					// the smaller x distance. Example: empty at x -1, food 2 at x 1 and a block of
					// 5 at x 0 give x 1.
					int score = 0;
					if (v.type == DATATYPE.NONE)
					{
						score = 0;
					}
					else if (v.type == DATATYPE.BLOCK)
					{
						score = -v.number;
					}
					else if (v.type == DATATYPE.FOOD)
					{
						score = v.number;
					}

					if (v.type == DATATYPE.STARBLOCK && aiSnake.BallCount > v.number)
					{
						score = 100;
					}

					float dx = Math.Abs(v.pos.x - aiSnake.MainBall.transform.position.x);
					if (score > maxScore || (score == maxScore && dx < minDeltaX))
					{
						minDeltaX = dx;
						maxScore = score;
						pos = v.pos;
					}
				}
			}
			return pos;
		}
		
		private void UpdateMovement(float deltaTime)
		{
		    
		    // Before the game starts, the body is held still on each step.
		    if (!GameManager.isGameStart)
		    {
                thisRigidBody.velocity = Vector3.zero;
                return;
            }

            // 根据摇杆计算相应的速度大小和方向
            float newHorizontalRaw = GameStick.Instance.Horizontal;

            if (!GameStick.Instance.usePhysical)
            {
                Camera camera = Camera.main;

                // 计算map最小的x值
                float xPercent = newHorizontalRaw / Screen.width;
                float height = Mathf.Tan(camera.fieldOfView / 2 * Mathf.Deg2Rad) * camera.nearClipPlane * 2;
                float width = (float)Screen.width / Screen.height * height;
                float map_leftX = width * xPercent;

                float distance = Vector3.Dot(SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position - camera.transform.position, camera.transform.forward);
                
                newHorizontalRaw = map_leftX * distance / camera.nearClipPlane;
            }
            
            Vector3 currentVelocity = thisRigidBody.velocity; // 上一次的速度

            // 确定移动方向
            if (_frameCount++ % 5 == 0)
            {
                // aiSnake must be an AISnake for this cast. The target is refreshed only on every
                // fifth step, and only once more than a second has passed since Hit reset
                // _lastHitTime.
                if (((AISnake) aiSnake)._lastHitTime > 1.0f)
                {
                    _destPosX = GetOptimalPath().x;
                }
            }

            if (Math.Abs(aiSnake.MainBall.transform.position.x - _destPosX) < 0.1f)
            {
                currentVelocity.x = 0;
            }
            else
            {
                float distanceToDest = Mathf.Abs(aiSnake.MainBall.transform.position.x - _destPosX);
                float speed = 0;
                // The middle formula meets the outer cases: distance 3 gives (54+4)/2.9 = 20,
                // distance 0.1 gives (1.8+4)/2.9 = 2, and distance 1 gives about 7.6.
                if (distanceToDest > 3)
                    speed = 20;
                else if (distanceToDest < 0.1f)
                    speed = 2;
                else
                    speed = (18*distanceToDest + 4)/2.9f;
                
                if (aiSnake.MainBall.transform.position.x < _destPosX)
                {
                    currentVelocity.x = speed;
                } 
                else
                {
                    currentVelocity.x = speed * -1;
                }
                
                // After more than 0.1 s of stalling, this step's horizontal direction flips and
                // the timer restarts.
                if (_stuckTime > 0.1f)
                {
                    currentVelocity.x *= -1;
                    _stuckTime = 0;
                }
            }

            float currentZVelocity = thisRigidBody.velocity.z; // z方向上上一次速度

            // 这个变量存储小球的起始垂直速度，之后可能会放大加速值(Speed Bonus)
            float verticalSpeed = aiSnake.BallMovementManager.VerticalSpeed; // Set Velocity on z axis

            // 双方都未加速时，AI蛇在玩家后方就加速追赶，在玩家前方就减速
            if (aiSnake.IsAccelerate == false && SnakeManager.Instance.GetPlayerSnake() != null && SnakeManager.Instance.GetPlayerSnake().IsAccelerate == false)
            {
                float playerPos = SnakeManager.Instance.GetPlayerSnake().MainBall.transform.position.z;

                // Example: a player speed of 5 gives 6.5 while the AI head is behind the player or
                // less than 0.3 ahead, and 4 otherwise.
                if (aiSnake.MainBall.transform.position.z < playerPos + 0.3f)
                {
					verticalSpeed = SnakeManager.Instance.GetPlayerSnake().BallMovementManager.verticalSpeed * 1.3f;
                }
                else
                {
					verticalSpeed = SnakeManager.Instance.GetPlayerSnake().BallMovementManager.verticalSpeed * 0.8f;
                }
            }

            // 不能撞击时，根据水平速度降低垂直速度
            if (aiSnake.BallMovementManager.CanHit == false)
            {
                // Get the reduction amount, based on X velocity magnitude
                verticalSpeed *= (1f - aiSnake.BallMovementManager.verticalToHorizontalWeight * Mathf.Clamp01(Mathf.Abs(currentVelocity.x / aiSnake.BallMovementManager.verticalToHorizontalTreshold)));
                // Set the current Vertical velocity, using Smooth damping
                currentVerticalVelocity = currentVelocity.z = Mathf.SmoothDamp(currentZVelocity, verticalSpeed, ref currentVerticalSmoothVelocity, aiSnake.BallMovementManager.VerticalSmoothTime, Mathf.Infinity, deltaTime);
            }

            // The velocity set below uses verticalSpeed directly, including any CanHit reduction.
            // Example: a weight of 0.5, a threshold of 10 and an x speed of 5 scale it by 1 - 0.5
            // × 0.5 = 0.75.
            currentVerticalVelocity = verticalSpeed;
			 
            // 设定实际的速度
			thisRigidBody.velocity = new Vector3(currentVelocity.x , 0f, currentVerticalVelocity);
		}

		
	}
}
