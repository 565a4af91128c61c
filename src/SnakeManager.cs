/*
 * Runs the player's ball snake and the AI snakes in modes other than Single. Each frame after the
 * game starts, it removes AI snakes that are too far ahead and spawns new ones ahead or behind
 * based on the player's rank. It then sorts AI snakes by forward z to assign ranks and publishes
 * the player's rank to GameManager. GenerateAISnakeRule reads the rank assigned by the previous
 * frame's SortSnakes. AI snakes are removed on AI_SNAKE_DEAD, and everything is cleared and
 * _highestRank reset on GAME_END.
 */
using System;
using System.Collections.Generic;
using AISnakeBalls;
using UnityEngine;
using SnakeBalls;
using Scripts.Core.Message;
using Scripts.Factory;
public class SnakeManager : MonoBehaviour
{
    private static SnakeManager _instance = null;
    /// <summary>
    /// Parent transform for every spawned snake.
    /// </summary>
    public GameObject _ballStartPos;      
    private List<AISnake> _aiSnakes;
    private BallSnake _ballSnake;
    public int  _totalSnakes = 20;
    /// <summary>
    /// Z distance ahead of the player beyond which CheckSnakeState removes an AI snake.
    /// </summary>
    public float _forwardDisappearDistance = 30f;

    /// <summary>
    /// Spawn offsets along z from the player's main ball: forward spawns land 10–20 ahead, backward
    /// spawns 5–8 behind.
    /// </summary>
    public float _forwardMinDistance = 10;
    public float _forwardMaxDistance = 20;
    public float _backwardMinDistance = -8;
    public float _backwardMaxDistance = -5;

    public float deathAnimationTime = 2;

    public AnimationCurve deathAnimationYCurve;
    public AnimationCurve deathAnimationZCurve;

    /// <summary>
    /// Base for rank numbers. Each forward spawn lowers it by one, and ClearAISnakes resets it to
    /// 20.
    /// </summary>
    private int _highestRank = 20;   
    private Comparison<AISnake> _snakeComparison;

    public enum AISnakePos
    {
        FORWARD = 1,
        BACKWARD = 2,
    }

    private SnakeManager()
    {
    }
 
    public static SnakeManager Instance
    {
        get
        {
            if (ReferenceEquals(_instance, null))
            {
                _instance = new SnakeManager();
            }
            return _instance;
        }
    }


    void Awake()
    {
        _instance = this;
        // Cached as a delegate so each Sort call reuses it instead of converting the method group
        // again.
        _snakeComparison = SnakeComparer;
	}
    void Start()
    {
        _aiSnakes = new List<AISnake>();
        MessageHandler.Instance.addListener<int>(Messages.AI_SNAKE_DEAD, AISnakeDead);
        MessageHandler.Instance.addListener(Messages.GAME_END, GameEnd);
     }


    void OnDestroy()
    {
        MessageHandler.Instance.removeListener<int>(Messages.AI_SNAKE_DEAD, AISnakeDead);
        MessageHandler.Instance.removeListener(Messages.GAME_END, GameEnd);
    }

    /// <summary>
    /// Expects exactly one argument, an int snake id. The matching AI snake has its balls cleared,
    /// its GameObject destroyed and its list entry removed.
    /// </summary>
    private void AISnakeDead(params object[] objs)
    {
        if (objs == null || objs.Length != 1)
        {
            return;
        }

        for (int i = 0; i < _aiSnakes.Count; i++)
        {
            if (_aiSnakes[i].SnakeId == (int)objs[0])
            {
                _aiSnakes[i].ClearBalls();
                Destroy(_aiSnakes[i].gameObject);
                _aiSnakes.Remove(_aiSnakes[i]);
            }
        }
    }

    public void ClearAISnakes()
    {
        // Walks backwards so removing an entry does not shift the entries still to visit.
        for (int i = _aiSnakes.Count - 1; i >= 0; i--)
        {
            _aiSnakes[i].ClearSnake();
            _aiSnakes[i].ClearBalls();
            Destroy(_aiSnakes[i].gameObject);
            _aiSnakes.Remove(_aiSnakes[i]);
        }

        if (_ballSnake != null)
        {
            _ballSnake.RemoveFromParent(); 
            _ballSnake.ClearBalls();
            Destroy(_ballSnake.gameObject);
            _ballSnake = null;
        }
        _highestRank = 20;

    }

    private void GameEnd(params object[] objs)
    {
        ClearAISnakes();
    }


    /// <summary>
    /// Requires the player snake to exist, because the spawn z is measured from its main ball. For
    /// example, with the player at z 100, a forward offset of 15 gives DeltaZ 115 and a backward
    /// offset of -6 gives 94.
    /// </summary>
    public AISnake CreateAISnake(AISnakePos snakePos, int initBalls)
    {
        float distance = 0f;
        if (snakePos == AISnakePos.FORWARD)
        {
            distance = UnityEngine.Random.Range(_forwardMinDistance, _forwardMaxDistance);
            _highestRank--;
        }
        else if (snakePos == AISnakePos.BACKWARD)
        {
            distance = UnityEngine.Random.Range(_backwardMinDistance, _backwardMaxDistance);
        }
        AISnake snake = Instantiate(Resources.Load("Prefab/Snake", typeof(AISnake))) as AISnake;
        snake.SnakeId = GameManager.GetInstance().SnakeId++;
        snake.transform.parent = _ballStartPos.transform;
        snake.DeltaZ = _ballSnake.MainBall.transform.position.z + distance;
        _aiSnakes.Add(snake);

        return snake;
    }

    public BallSnake GetPlayerSnake()
    {
        return _ballSnake; 
    }

    public BallSnake CreatePlayerSnake(Vector3 position, int initBalls, bool showHeadUIOnStart = true)
    {
        // Clears and detaches an existing player snake before creating its replacement.
        if (_ballSnake != null)
        {
            _ballSnake.ClearBalls();
            _ballSnake.RemoveFromParent();
        }
        _ballSnake = Instantiate(Resources.Load("Prefab/PlayerSnake", typeof(BallSnake))) as BallSnake;
        _ballSnake.initBallCount = initBalls;
        _ballSnake.showHeadUIOnStart = showHeadUIOnStart;
        _ballSnake.SnakeId = GameManager.GetInstance().SnakeId++;
        // Vector3.zero counts as "no position given" and is replaced by a point just below the
        // origin.
        if (position == Vector3.zero)
        {
            position = new Vector3(0, -0.2f, 0);
        }

        _ballSnake.transform.position = position;
        _ballSnake.transform.parent = _ballStartPos.transform;

        return _ballSnake;
    }


    /// <summary>
    /// After sorting by descending z, an AI snake ahead of the player gets _highestRank + i. One
    /// behind gets _highestRank + i + 1, leaving a slot for the player, who gets _highestRank +
    /// forwardCount. For example, with base 18, AI snakes at z 50, 40 and 20 and the player at 30,
    /// the ranks are 18, 19, player 20, then 21.
    /// </summary>
    private void SortSnakes()
    {
        if (_aiSnakes == null || _aiSnakes.Count == 0)
        {
            return;
        }
        _aiSnakes.Sort(_snakeComparison);
        int forwardCount = 0;
        for (int i = 0; i < _aiSnakes.Count; i++)
        {
            if (_aiSnakes[i].MainBall == null || _ballSnake.MainBall == null)
            {
                continue;
            }
            if (_aiSnakes[i].MainBall.transform.position.z > _ballSnake.MainBall.transform.position.z)
            {
                _aiSnakes[i].SetRank(_highestRank + i);
                forwardCount++;
            }
            else
            {
                _aiSnakes[i].SetRank(_highestRank + i + 1);
            }
        }
        _ballSnake.SetRank(_highestRank + forwardCount);
    }

    /// <summary>
    /// Orders by descending z, so the front snake sorts first. A null snake or missing main ball
    /// compares as equal.
    /// </summary>
    private int SnakeComparer(AISnake left, AISnake right)
    {
        if (left != null && right != null && left.MainBall != null && right.MainBall != null)
        {
            if (left.MainBall.transform.position.z > right.MainBall.transform.position.z)
            {
                return -1;
            }
            else if (left.MainBall.transform.position.z == right.MainBall.transform.position.z)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            return 0;
        }
    }

 
    /// <summary>
    /// For example, with the player at z 100 and a disappear distance of 30, an AI snake at z 131
    /// is removed and one at 130 stays.
    /// </summary>
    private void CheckSnakeState()
    {
        if (_ballSnake != null && _ballSnake.MainBall != null)
        {
            for (int i = 0; i < _aiSnakes.Count; i++)
            {
                if (_aiSnakes[i].MainBall)
                {
                    if (_aiSnakes[i].MainBall.transform.position.z - _ballSnake.MainBall.transform.position.z > _forwardDisappearDistance)
                    {
                        _aiSnakes[i].RemoveSnake();
                        Destroy(_aiSnakes[i].gameObject);
                        _aiSnakes.Remove(_aiSnakes[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts only snakes strictly ahead. An equal z falls in neither this count nor the backward
    /// count.
    /// </summary>
    private int GetForwardSnakeCount()
    {
        int forwardSnakeCount = 0;
        for (int i = 0; i < _aiSnakes.Count; i++)
        {
            if (_aiSnakes[i].MainBall)
            {
                if (_aiSnakes[i].MainBall.transform.position.z > _ballSnake.MainBall.transform.position.z)
                {
                    forwardSnakeCount++;
                }
            }
        }
        return forwardSnakeCount;
    }


    private int GetBackwardSnakeCount()
    {
        int backwardSnakeCount = 0;
        for (int i = 0; i < _aiSnakes.Count; i++)
        {
            if (_aiSnakes[i].MainBall)
            {
                if (_aiSnakes[i].MainBall.transform.position.z < _ballSnake.MainBall.transform.position.z)
                {
                    backwardSnakeCount++;
                }
            }
        }
        return backwardSnakeCount;
    }


    /// <summary>
    /// A zero or negative count creates nothing, because the loop body never runs.
    /// </summary>
    private void GenerateAISnake(AISnakePos pos, int count)
    {
        for (int i = 0; i < count; i++)
        {
            CreateAISnake(pos, 20);
        }
    }


    /// <summary>
    /// Tops up the snakes ahead and behind to a target for each rank band. For example, at rank 12
    /// with 1 snake ahead and 3 behind, one forward snake is spawned and none behind, since 2 − 3
    /// is negative. Rank 1 and ranks outside 2–20 spawn nothing.
    /// </summary>
    private void GenerateAISnakeRule()
    {
        int playerRank = _ballSnake.GetRank();
        int forwardSnakeCount = GetForwardSnakeCount();
        int backwardSnakeCount = GetBackwardSnakeCount();

        if (playerRank == 19 || playerRank == 20)
        {
            GenerateAISnake(AISnakePos.FORWARD, 1 - forwardSnakeCount);
        }
        else if (playerRank >= 15 && playerRank <= 18)
        {
            GenerateAISnake(AISnakePos.FORWARD, 2 - forwardSnakeCount);
            GenerateAISnake(AISnakePos.BACKWARD, 1 - backwardSnakeCount);
        }
        else if (playerRank >= 10 && playerRank <= 14)
        {
            GenerateAISnake(AISnakePos.FORWARD, 2 - forwardSnakeCount);
            GenerateAISnake(AISnakePos.BACKWARD, 2 - backwardSnakeCount);
        }
        else if (playerRank >= 3 && playerRank <= 9)
        {
            GenerateAISnake(AISnakePos.FORWARD, 1 - forwardSnakeCount);
            GenerateAISnake(AISnakePos.BACKWARD, 2 - backwardSnakeCount);
        }
        else if (playerRank == 2)
        {
            GenerateAISnake(AISnakePos.BACKWARD,  3 - backwardSnakeCount);
        }
    }

    void Update()
    {
        if (!GameManager.isGameStart || GameManager.GetInstance().GameMode == GameMode.Single)
        {
            return;
        }

        if (_ballSnake != null && _ballSnake.MainBall != null)
        {
            CheckSnakeState();
            GenerateAISnakeRule();
            // Pressing B spawns one extra AI snake behind the player.
            if (Input.GetKeyDown(KeyCode.B))
            {
                CreateAISnake(AISnakePos.BACKWARD, 5);   
            }
            SortSnakes();
            // Publishes the rank that SortSnakes just set on the player snake.
            GameManager.GetInstance().MultiRank = _ballSnake.GetRank();
        }
    }
}
