/*
 * Checks the core rules the running game relies on: scene caching, the one-dialog-per-name rule,
 * delivery on the message bus, and reuse of pooled items from a factory.
 */
using Scripts.Core.Message;
using Scripts.Core.Scene;
using SnakeBalls;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules every window and pooled item rests on, as the started game uses them.</summary>
    public class CoreTests : GameTest
    {
        [Fact]
        public void StartCachesTheGameSceneAndADialogNameHoldsOneDialog()
        {
            Wait(0.1f);
            Assert.Equal("SceneGame", ScenesManager.Instance.CurrentSceneName);
            // Caching the scene that is already current throws.
            Assert.Throws<System.Exception>(() => ScenesManager.Instance.CacheScene("SceneGame"));

            SceneBase scene = ScenesManager.Instance.CurrentScene();
            GameObject first = new GameObject("first");
            GameObject second = new GameObject("second");
            scene.AddDialog(first, "Dialog");
            scene.AddDialog(second, "Dialog");
            // The replaced dialog is destroyed, so Unity's equality reports it as null.
            Assert.True(first == null);
            Assert.Same(second, scene.GetDialog("Dialog"));
            // The dialog is found under UI_Canvas by the name it was added with.
            Assert.Same(GameObject.Find("UI_Canvas/Dialog"), second);
        }

        [Fact]
        public void MessageBusDeliversPayloadUntilTheListenerIsRemoved()
        {
            int received = 0;
            DelegateDef.Handler listener = objs => received = (int)objs[0];
            MessageHandler.Instance.addListener<int>(Messages.AI_SNAKE_DEAD, listener);
            // notify returns true when a listener took the message.
            Assert.True(MessageHandler.Instance.notify(Messages.AI_SNAKE_DEAD, 7));
            Assert.Equal(7, received);

            MessageHandler.Instance.removeListener<int>(Messages.AI_SNAKE_DEAD, listener);
            Assert.False(MessageHandler.Instance.notify(Messages.AI_SNAKE_DEAD, 8));
            Assert.Equal(7, received);

            // A second removal, with no listener left, changes nothing.
            MessageHandler.Instance.removeListener<int>(Messages.AI_SNAKE_DEAD, listener);
            // With no listener left, notify returns false.
            Assert.False(MessageHandler.Instance.notify(Messages.AI_SNAKE_DEAD, 9));
        }

        [Fact]
        public void FactoryReusesReturnedInstanceAndIgnoresSecondDestroy()
        {
            Wait(0.1f);
            BallItem food = BallItemFactory.Instance.CreateBallItem();
            int destroyed = 0;
            food.onDestroyPoolInstance += () => destroyed++;
            food.DestroyPoolInstance();
            // The second destroy fires no event; the item is only deactivated, so the object still
            // exists.
            food.DestroyPoolInstance();
            Assert.Equal(1, destroyed);
            Assert.False(food.gameObject.activeSelf);
            Assert.True(food != null);

            BallItem again = BallItemFactory.Instance.CreateBallItem();
            // The factory returns the same pooled instance, active again and marked live.
            Assert.Same(food, again);
            Assert.True(again.gameObject.activeSelf);
            Assert.False(again.PoolInstanceIsDestroyed);
        }
    }
}
