/*
 * Plays rounds, nearly all single-player with the beginner guide marked done, and checks the game
 * frame by frame through the Snake, Head and Speed properties, which re-read the player's snake on
 * every use. Input is simulated: Drag moves the pointer one pixel a frame, and Key presses debug
 * keys (Space adds balls, A hits the head, O accelerates, D fires, B kills, C revives, S drops a
 * bomb). Track items are found by position: AheadInLane picks the nearest live pooled item in the
 * head's lane, and blocks come from GameManager.blocksInSight. Every test ends by checking that
 * StandIn.Errors is empty.
 */
using System.Collections.Generic;
using System.Linq;
using AISnakeBalls;
using Player;
using Scripts.Core.Message;
using SnakeBalls;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The round as a player meets it: the track, steering, food, blocks, the star block and fury,
    /// the debug keys, magnet and bomb, and the camera.
    /// </summary>
    public class RoundTests : GameTest
    {
        // A drag of one screen pixel in world units: GameStick's 326 dpi fallback, 5 units a centimetre.
        private const float UnitsPerPixel = 2.54f / 326f * 5f;

        /// <summary>
        /// Read anew on each use and never cached.
        /// </summary>
        private static BallSnake Snake => SnakeManager.Instance.GetPlayerSnake();

        /// <summary>
        /// Follows whichever ball currently leads, so after a hit on the head it gives the new
        /// leading ball's position.
        /// </summary>
        private static Vector3 Head => Snake.MainBall.transform.position;

        /// <summary>
        /// Forward speed is the z velocity of the head ball's rigid body; the tests expect 5 at the
        /// start of a round.
        /// </summary>
        private static float Speed => Snake.MainBall.movementController.thisRigidBody.velocity.z;

        /// <summary>The start menu's Start button with the guide done (the flag BeginnerGuideUtility saves).</summary>
        private static void StartRound()
        {
            // The flag is set before the menu loads, so Start goes straight into a round without
            // the guide; the 4 seconds let the menu appear.
            PlayerPrefs.SetInt("BeginnerGuide_HasDone", 1);
            Wait(4);
            Click("UI_Canvas/GameStartUI/_btnStart");
            Wait(0.2f);
        }

        /// <summary>Presses (if not yet) and drags sideways a pixel a frame, as a finger does.</summary>
        private static void Drag(float pixels)
        {
            // Presses only when no button is held, so consecutive calls continue one gesture until
            // MouseRelease ends it.
            if (!StandIn.MouseHeld)
            {
                // The press lands at screen point (360, 900), followed by one frame before any
                // move.
                StandIn.MousePress(new Vector2(360, 900));
                Wait(Commands.FrameTime);
            }
            // The count is the whole part of the magnitude, so Drag(-40) makes 40 one-pixel moves
            // leftwards, one per frame, and Drag(0.5) only presses.
            for (int i = 0; i < (int)Mathf.Abs(pixels); i++)
            {
                StandIn.MouseMove(new Vector2(StandIn.MousePosition.x + Mathf.Sign(pixels), StandIn.MousePosition.y));
                Wait(Commands.FrameTime);
            }
        }

        /// <summary>The nearest live item ahead of the head in its lane.</summary>
        private static T AheadInLane<T>(IEnumerable<T> items) where T : UniPool.PoolInstance
        {
            // An item counts as in the lane when its x is within 0.5 of the head's, and as ahead
            // only when it is more than 0.5 beyond the head, so an item the head is touching is
            // skipped; pooled items already returned are excluded.
            return items.Where(i => !i.PoolInstanceIsDestroyed && Mathf.Abs(i.transform.position.x - Head.x) < 0.5f && i.transform.position.z > Head.z + 0.5f)
                .OrderBy(i => i.transform.position.z).FirstOrDefault();
        }

        private static int Value(Block block)
        {
            // A block's value is read back from its label text.
            return int.Parse(block.blockValue.text);
        }

        [Fact]
        public void StartButtonRunsAFiveBallSnakeOnRowsThatAreRecycledBehindIt()
        {
            StartRound();
            GameManager game = GameManager.GetInstance();
            Assert.False(IsActive("UI_Canvas/GameStartUI"));
            Assert.Equal(5, Snake.BallCount);
            // The head label shows the ball count minus one: five balls read "4".
            Assert.Contains("world SnakeHeadText2(Clone): 4", Screen());
            List<Block> firstRows = GameManager.blocksInSight.Values.ToList();
            Assert.NotEmpty(firstRows);
            // The first rows are all placed more than 5 units ahead of the head.
            Assert.All(firstRows, b => Assert.True(b.transform.position.z > Head.z + 5));
            Assert.Contains(Object.FindObjectsOfType<BallItem>(), f => f.transform.position.z > Head.z);

            float z = Head.z;
            Wait(1);
            // After one second the head has moved 5 units, the starting speed, to one decimal
            // place.
            Assert.Equal(z + 5, Head.z, 1);

            float lastFirstRow = firstRows.Max(b => b.transform.position.z);
            // Once the head is 12 past the last of the first rows, none of those rows remains in
            // sight: they have been recycled further ahead.
            WaitUntil(() => Head.z > lastFirstRow + 12, 10);
            Assert.DoesNotContain(GameManager.blocksInSight.Values, b => b.transform.position.z <= lastFirstRow);
            // The track window always keeps exactly row lines in _ToBeRestoreList.
            Assert.Equal(game.row, game._ToBeRestoreList.Count);
            Assert.Contains(GameManager.blocksInSight.Values, b => b.transform.position.z > Head.z + 5);
            Assert.Contains(Object.FindObjectsOfType<Bar>(), w => w.transform.position.z > Head.z);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void DragSteersTheHeadWithinTheLanesAndAWallStopsIt()
        {
            StartRound();
            Drag(-40);
            Wait(0.3f);
            // 40 pixels times UnitsPerPixel (about 0.039) puts the head near x -1.56.
            Assert.Equal(-40 * UnitsPerPixel, Head.x, 1);
            Drag(40);
            Wait(0.3f);
            // Dragging the same distance back returns the head to the centre.
            Assert.Equal(0, Head.x, 1);

            // The first wall beside the head's lane; the head drags into it while alongside it.
            Bar wall = null;
            // The wall is a Bar whose x lies 0.5 from the head's, on the boundary of its lane, and
            // more than 1 ahead; the nearest such one is chosen.
            WaitUntil(() => (wall = Object.FindObjectsOfType<Bar>()
                .Where(w => Mathf.Abs(Mathf.Abs(w.transform.position.x - Head.x) - 0.5f) < 0.1f && w.transform.position.z > Head.z + 1)
                .OrderBy(w => w.transform.position.z).FirstOrDefault()) != null);
            // side is +1 when the wall is to the right and -1 when to the left; start is the
            // wall's near end, half a unit before its centre.
            float wallX = wall.transform.position.x, side = Mathf.Sign(wallX - Head.x), start = wall.transform.position.z - 0.5f;
            WaitUntil(() => Head.z > start - 0.3f);
            float end = start + 1;
            // Each further Bar at the same x whose near end sits at end adds one unit, so joined
            // segments count as one wall: three segments give end = start + 3.
            while (Object.FindObjectsOfType<Bar>().Any(w => w.transform.position.x == wallX && Mathf.Abs(w.transform.position.z - 0.5f - end) < 0.01f))
            {
                end += 1;
            }
            float closest = float.MaxValue;
            while (Head.z < end)
            {
                Drag(side);
                // Only while the head is alongside the wall is its gap to the wall's x, measured
                // towards the wall, taken into the minimum.
                closest = Head.z > start ? Mathf.Min(closest, (wallX - Head.x) * side) : closest;
            }
            // The head must never come closer to the wall's x than its radius plus 0.025, with
            // 0.01 of slack.
            Assert.True(closest > 0.025f + Snake.MainBall.Radius - 0.01f, "the head crossed the wall: " + closest);

            // Past the wall the drag goes on, up to the edge of the outer lane.
            Drag(side * 200);
            Wait(0.3f);
            // Past the wall a long drag stops the head at the outer edge, x ±2.5.
            Assert.Equal(side * 2.5f, Head.x, 2);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void EatingFoodAddsItsValueInBallsAndReturnsItToItsPool()
        {
            StartRound();
            BallItem food = null;
            WaitUntil(() => (food = AheadInLane(Object.FindObjectsOfType<BallItem>())) != null);
            // No block lies in the lane between the head and the food, so the snake reaches the
            // food with no block in the way.
            Assert.Null(AheadInLane(GameManager.blocksInSight.Values.Where(b => b.transform.position.z < food.transform.position.z)));
            int value = food.Value, balls = Snake.BallCount;

            WaitUntil(() => food.PoolInstanceIsDestroyed);
            Assert.Equal(balls + value, Snake.BallCount);
            Assert.False(food.gameObject.activeSelf);
            // Food gives balls only and no points.
            Assert.Equal(0, GameManager.score);
            // With five balls and food worth 3, the snake has 8 and the head label reads "7".
            Assert.Contains("world SnakeHeadText2(Clone): " + (balls + value - 1), Screen());
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void EachHitTakesOneFromBlockAndSnakeScoresOneAndBreaksTheBlockAtZero()
        {
            StartRound();
            var broken = new List<Block>();
            // Records every block that the BREAKING_CUBE message reports as broken; the block is
            // the message's first argument.
            MessageHandler.Instance.addListener(Messages.BREAKING_CUBE, args => broken.Add((Block)args[0]));
            Block block = null;
            WaitUntil(() => (block = AheadInLane(GameManager.blocksInSight.Values)) != null);
            int value = Value(block);
            // A value above 1 makes sure the first hit leaves the block standing.
            Assert.True(value > 1);
            WaitUntil(() => Head.z > block.transform.position.z - 1.5f);
            // The counts are taken just before the head reaches the block, 1.5 units short of it.
            int balls = Snake.BallCount, score = GameManager.score;

            WaitUntil(() => Value(block) < value);
            // Each hit takes exactly one from the block, one ball from the snake and adds one
            // point.
            Assert.Equal(value - 1, Value(block));
            Assert.Equal(balls - 1, Snake.BallCount);
            Assert.Equal(score + 1, GameManager.score);
            // The block is not broken while its value is above zero.
            Assert.Empty(broken);

            WaitUntil(() => block.PoolInstanceIsDestroyed);
            // The block is reported broken exactly once, and the snake has paid one ball per point
            // of its value.
            Assert.Equal(new[] { block }, broken);
            Assert.Equal(balls - value, Snake.BallCount);
            Assert.Equal(score + value, GameManager.score);
            Assert.Contains("UI_Canvas/GamePlayingUI/_darkScorePanel/_txtScore \"" + (score + value) + "\"", Screen());
            float z = Head.z;
            Wait(0.5f);
            // With the block gone the snake moves on, more than 2 units in half a second.
            Assert.True(Head.z > z + 2);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void BreakingAStarBlockStartsFuryThatBreaksBlocksAtOnceFasterUntilItEnds()
        {
            StartRound();
            Key(KeyCode.Space, 20);
            Block star = null;
            // A star block is one whose furyBlock flag is set; the limit is 20.
            WaitUntil(() => (star = GameManager.blocksInSight.Values.FirstOrDefault(b => b.furyBlock)) != null, 20);
            Star starMark = star.flashBlock;
            // Drags into the star's lane (a wall on the way holds the head back a while).
            float lane = star.transform.position.x;
            // At most 600 one-pixel steps, ending as soon as the head is within 0.1 of the star's
            // x.
            for (int frame = 0; frame < 600 && Mathf.Abs(lane - Head.x) > 0.1f; frame++)
            {
                Drag(Mathf.Sign(lane - Head.x));
            }
            // Releasing ends the drag so the head settles in the star's lane.
            StandIn.MouseRelease();
            Wait(0.3f);
            Assert.Equal(star.transform.position.x, Head.x, 1);

            WaitUntil(() => FuryManager.Instance.FuryInProgress);
            float furyStart = Time.time;
            // Breaking the star block returns it and its star mark to their pools and clears the
            // static furyExist flag.
            Assert.True(star.PoolInstanceIsDestroyed);
            Assert.False(Block.furyExist);
            Assert.True(starMark.PoolInstanceIsDestroyed);
            Wait(0.1f);
            // Fury speed is 7.5, one and a half times the normal 5.
            Assert.Equal(7.5f, Speed, 3);

            Block block = null;
            WaitUntil(() => (block = AheadInLane(GameManager.blocksInSight.Values)) != null);
            int value = Value(block), balls = Snake.BallCount, score = GameManager.score;
            WaitUntil(() => block.PoolInstanceIsDestroyed);
            Assert.Equal(score + value, GameManager.score);
            // In fury the block breaks at once for its full value in points, and the snake loses
            // no balls.
            Assert.True(Snake.BallCount >= balls);

            WaitUntil(() => !FuryManager.Instance.FuryInProgress, 10);
            // Fury lasts 8 seconds, to one decimal place.
            Assert.Equal(8f, Time.time - furyStart, 1);
            Wait(0.1f);
            // Afterwards the speed is back to 5.
            Assert.Equal(5f, Speed, 3);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void ForwardSpeedRisesEveryFiftyPointsScoredOutsideFury()
        {
            StartRound();
            Key(KeyCode.Space, 20);
            Assert.Equal(5f, Speed, 3);
            WaitUntil(() => GameManager.score >= 50, 60);
            Assert.False(FuryManager.Instance.FuryInProgress);
            // After 50 points outside fury the speed rises from 5 to 6.
            WaitUntil(() => Speed > 5.5f, 2);
            Assert.Equal(6f, Speed, 3);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void DebugKeysAddBallsHitTheHeadAndAccelerate()
        {
            StartRound();
            Key(KeyCode.Space);
            // One Space press grows the five-ball snake to eight.
            Assert.Equal(8, Snake.BallCount);

            // A hit on the head mid-drag: the next ball leads, at the old head's x.
            Drag(-20);
            StandIn.MouseRelease();
            Wait(Commands.FrameTime);
            Ball oldHead = Snake.MainBall;
            float x = Head.x;
            // After the drag the second ball is at a different x from the head, so matching the
            // old head's x below is not trivial.
            Assert.NotEqual(x, Snake.Balls[1].transform.position.x, 2);
            Key(KeyCode.A);
            Assert.Equal(7, Snake.BallCount);
            Assert.NotSame(oldHead, Snake.MainBall);
            // The next ball takes the lead and is put at the lost head's x, to three decimals.
            Assert.Equal(x, Head.x, 3);

            // Accelerate: top speed and invincible for 2 s.
            Key(KeyCode.O);
            Wait(0.1f);
            // O raises the speed to verticalSpeedMax and makes the snake invincible.
            Assert.Equal(Snake.BallMovementManager.verticalSpeedMax, Speed, 3);
            Assert.True(Snake.BallMovementManager.Invincible);
            Wait(2);
            Assert.False(Snake.BallMovementManager.Invincible);
            // After 2 seconds invincibility ends and the speed has dropped below the maximum.
            Assert.True(Speed < Snake.BallMovementManager.verticalSpeedMax);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void DebugKeysFireABulletKillTheSnakeAndReviveIt()
        {
            StartRound();
            Block block = null;
            WaitUntil(() => (block = AheadInLane(GameManager.blocksInSight.Values)) != null);
            // D is pressed once the head is within 5 units of the block.
            WaitUntil(() => Head.z > block.transform.position.z - 5);
            int value = Value(block);
            Key(KeyCode.D);
            WaitUntil(() => Value(block) < value, 0.5f);
            // The block lost its point while the head was still more than 2 units short of it, so
            // the bullet did it, not the head.
            Assert.True(Head.z < block.transform.position.z - 2);
            Assert.Equal(value - 1, Value(block));
            Assert.Equal(1, GameManager.score);
            // The bullet is gone after its hit.
            Assert.Empty(Object.FindObjectsOfType<BulletItem>());

            // B kills the snake at once: it is dead, the round is stopped and one result screen is
            // open.
            Key(KeyCode.B);
            Assert.True(GameManager.GetInstance().IsSnakeDead);
            Assert.False(GameManager.isGameStart);
            Assert.Single(Object.FindObjectsOfType<GameRebornUI>());
            // C revives: the result screen is gone, the round runs again and the snake has its
            // initial ball count.
            Key(KeyCode.C);
            Wait(0.1f);
            Assert.Empty(Object.FindObjectsOfType<GameRebornUI>());
            Assert.False(GameManager.GetInstance().IsSnakeDead);
            Assert.True(GameManager.isGameStart);
            Assert.Equal(Snake.initBallCount, Snake.BallCount);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void BombBreaksTheBlocksOfTheRowsAheadAndMagnetPullsFoodForEightSeconds()
        {
            StartRound();
            Key(KeyCode.Space, 10);
            // The bomb reaches lines 9 to 15 of the track window; wait for a star block there.
            GameManager game = GameManager.GetInstance();
            List<Block> band = null;
            WaitUntil(() => (band = game._ToBeRestoreList.Skip(9).Take(7).SelectMany(line => line)
                .Where(n => n._block != null && !n._block.PoolInstanceIsDestroyed).Select(n => n._block).ToList()).Any(b => b.furyBlock), 20);
            Star starMark = band.First(b => b.furyBlock).flashBlock;
            // Every block in sight outside the band must survive the bomb.
            List<Block> others = GameManager.blocksInSight.Values.Except(band).ToList();
            Assert.NotEmpty(others);

            // S breaks every block in the band and no other, returns the star mark to its pool and
            // clears furyExist, yet starts no fury.
            Key(KeyCode.S);
            Assert.All(band, b => Assert.True(b.PoolInstanceIsDestroyed));
            Assert.All(others, b => Assert.False(b.PoolInstanceIsDestroyed));
            Assert.True(starMark.PoolInstanceIsDestroyed);
            Assert.False(Block.furyExist);
            Assert.False(FuryManager.Instance.FuryInProgress);

            // Food within 4 units of the head, off its lane, is drawn in and eaten.
            float magnetStart = Time.time;
            // The bomb also leaves the snake magnetic.
            Assert.True(Snake.IsMagnetic);
            BallItem food = null;
            // Food more than 0.6 off the head's lane and closer than 3.8, inside the 4-unit reach,
            // is what the magnet should pull.
            WaitUntil(() => (food = Object.FindObjectsOfType<BallItem>().FirstOrDefault(f => Mathf.Abs(f.transform.position.x - Head.x) > 0.6f
                && (f.transform.position - Head).magnitude < 3.8f)) != null, 7);
            float offLane = Mathf.Abs(food.transform.position.x - Head.x);
            Wait(Commands.FrameTime);
            // One frame later the food's x is at least 0.05 nearer the head's.
            Assert.True(Mathf.Abs(food.transform.position.x - Head.x) < offLane - 0.05f);
            WaitUntil(() => food.PoolInstanceIsDestroyed, 2);

            WaitUntil(() => !Snake.IsMagnetic, 9);
            // The magnet lasts 8 seconds, to one decimal place.
            Assert.Equal(8f, Time.time - magnetStart, 1);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void CameraFollowsTheHeadInRoundAndSkinViewsAndTheRoadCurveFollowsTheCamera()
        {
            StartRound();
            Transform camera = Camera.main.transform;
            CurveRoadManager road = GameManager.GetInstance().curveRoadManager;
            Wait(2);
            float cameraZ = camera.position.z, headZ = Head.z;
            Wait(1);
            // Over one second the camera moves forward as far as the head does, within half a
            // unit.
            Assert.InRange(camera.position.z - cameraZ, Head.z - headZ - 0.5f, Head.z - headZ + 0.5f);
            // In the round the camera stays at x 0 and height 12.
            Assert.Equal(new Vector3(0, 12, 0), new Vector3(camera.position.x, camera.position.y, 0));
            // It stays 6 to 8 units behind the head, pitched 60 degrees down.
            Assert.InRange(Head.z - camera.position.z, 6f, 8f);
            Assert.Equal(-60f, System.Math.Asin(camera.forward.y) * Mathf.Rad2Deg, 3);
            AssertCurveSeenFrom(camera, road);

            // The skin view: the camera stands aside and keeps pace with the swaying snake.
            Restart();
            PlayerPrefs.SetInt("BeginnerGuide_HasDone", 1);
            Wait(4);
            Click("UI_Canvas/GameStartUI/_btnSkin");
            camera = Camera.main.transform;
            road = GameManager.GetInstance().curveRoadManager;
            Wait(2);
            cameraZ = camera.position.z;
            headZ = Head.z;
            Wait(1);
            Assert.InRange(camera.position.z - cameraZ, Head.z - headZ - 0.5f, Head.z - headZ + 0.5f);
            // In the skin view the camera stands at x 8, 3.31 above the head, turned -68 degrees
            // about the vertical.
            Assert.Equal(8f, camera.position.x, 3);
            Assert.Equal(Head.y + 3.31f, camera.position.y, 1);
            Assert.Equal(-68f, Mathf.Atan2(camera.forward.x, camera.forward.z) * Mathf.Rad2Deg, 3);
            AssertCurveSeenFrom(camera, road);
            Assert.Empty(StandIn.Errors);
        }

        /// <summary>Each road material holds the curve's directions in the space of the camera looking back.</summary>
        private static void AssertCurveSeenFrom(Transform camera, CurveRoadManager road)
        {
            // LookRotation(-forward) turns the camera-looking-back frame into world space; each
            // material's vectors turned by it must equal the road's curveDirection and
            // curveForward within 1e-3.
            Quaternion lookingBack = Quaternion.LookRotation(-camera.forward);
            foreach (Material material in road.curveMaterials)
            {
                Vector3 direction = lookingBack * (Vector3)material.GetVector("_CurveDirection");
                Vector3 scale = lookingBack * (Vector3)material.GetVector("_CurveScale");
                Assert.True((direction - road.curveDirection).magnitude < 1e-3f, "curve direction " + direction);
                Assert.True((scale - road.curveForward).magnitude < 1e-3f, "curve scale " + scale);
            }
        }

        [Fact]
        public void GuideStarBlockRetryRebuildsTheTrackWindowAtItsSize()
        {
            // The guide flag is not set here, so Start runs the beginner guide.
            Wait(4);
            Click("UI_Canvas/GameStartUI/_btnStart");
            WaitUntil(() =>
            {
                if (IsActive("UI_Canvas/UIBeginnerGuide/clickContinuePanel/clickContinueButton"))
                {
                    // Each continue prompt is tapped while polling, until the star block hint
                    // appears; the limit is 30.
                    Click("UI_Canvas/UIBeginnerGuide/clickContinuePanel/clickContinueButton");
                }
                return Screen().Contains("A golden block, surely something good!");
            }, 30);

            // Too few balls for the star row: the snake runs out and the phase starts it again.
            while (Snake.BallCount > 5)
            {
                // Each A press removes one ball, down to five.
                Key(KeyCode.A);
            }
            WaitUntil(() => Screen().Contains("Don't be greedy, focus on one"), 10);
            GameManager game = GameManager.GetInstance();
            // The restarted phase rebuilds the track window at exactly row lines.
            Assert.Equal(game.row, game._ToBeRestoreList.Count);
            Wait(0.1f);
            // After the rebuild five star blocks lie ahead of the head.
            Assert.Equal(5, GameManager.blocksInSight.Values.Count(b => b.furyBlock && b.transform.position.z > Head.z));
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void AISnakeThatLosesItsHeadToABlockGoesOnFromTheSameX()
        {
            ToMultiplayerMenu();
            Click("UI_Canvas/GameStartUI/_btnStart");
            // The heads as they were before each frame; a hit hands the lead to the next ball.
            var heads = new Dictionary<AISnake, Ball>();
            var hits = new List<KeyValuePair<float, float>>();
            // On every length change, each AI snake's recorded head is compared with its current
            // one; a different head whose old ball is not yet returned to its pool counts as a
            // lost head, stored as the old and the new head's x.
            BaseSnake.onSnakeLengthChange += () =>
            {
                foreach (AISnake ai in Object.FindObjectsOfType<AISnake>().Where(a => a.MainBall != null))
                {
                    Ball old;
                    if (heads.TryGetValue(ai, out old) && old != ai.MainBall && !old.PoolInstanceIsDestroyed)
                    {
                        hits.Add(new KeyValuePair<float, float>(old.transform.position.x, ai.MainBall.transform.position.x));
                    }
                    heads[ai] = ai.MainBall;
                }
            };
            WaitUntil(() =>
            {
                foreach (AISnake ai in Object.FindObjectsOfType<AISnake>().Where(a => a.MainBall != null))
                {
                    // The heads are refreshed on every poll, so the next length change compares
                    // with the heads as they were before it; the wait ends at two hits, within 20.
                    heads[ai] = ai.MainBall;
                }
                return hits.Count >= 2;
            }, 20);
            // Every new head starts at the lost head's x, to three decimals.
            Assert.All(hits, hit => Assert.Equal(hit.Key, hit.Value, 3));
            Assert.Empty(StandIn.Errors);
        }
    }
}
