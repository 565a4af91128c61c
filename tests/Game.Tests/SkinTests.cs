/*
 * Exercises the skin gallery and the coin-paid skin draw against a server account whose coins and
 * skins are set before launch. LaunchWithCoins edits the server record, then waits until the
 * client's coin total matches, so later asserts see the server's data. The first test checks
 * per-category ownership counts, selects skin 3 and reads the snake's colour, then pays for one
 * draw. The second test checks that each draw raises the price, that too few coins are refused,
 * and that the raised price comes back from the server after a restart.
 */
using System.Linq;
using Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>The skin gallery, selecting a skin, and skin draws paid with coins.</summary>
    public class SkinTests : GameTest
    {
        private const string Gallery = "UI_Canvas/UISkin(Clone)";
        private const string Lottery = "UI_Canvas/UILottery(Clone)";

        /// <summary>Launches with a server account holding these coins and skins and waits for the start menu.</summary>
        private GameServer.UserRecord LaunchWithCoins(int coins, params int[] skins)
        {
            StartServer();
            GameServer.UserRecord user = DeviceUser();
            user.Coins = coins;
            foreach (int skin in skins)
            {
                user.AddSkin(skin, 0);
            }
            // Waiting on TotalCoin confirms the client has fetched the edited record before the
            // menu is used.
            WaitForServer(() => GameManager.GetInstance().TotalCoin == coins);
            WaitForMenu();
            return user;
        }

        [Fact]
        public void GalleryCountsOwnedSkinsSelectingOneRecoloursTheSnakeAndADrawIsCharged()
        {
            GameServer.UserRecord user = LaunchWithCoins(450, 3);
            Click("UI_Canvas/GameStartUI/_btnSkin");
            Wait(0.1f);
            string screen = Screen();
            Assert.Contains(Gallery + "/_scrollRect/_content/UISkinCell(Clone)/_title \"Common\"", Unindexed(screen));
            Assert.Contains(Gallery + "/_scrollRect/_content/UISkinCell(Clone)/_txtSkinCount \"2/4\"", Unindexed(screen));
            Assert.Contains(Gallery + "/_scrollRect/_content/UISkinCell(Clone)/_txtSkinCount \"0/2\"", Unindexed(screen));

            // Each tile has the same path, so the tile of skin 3 is tapped through its own button.
            UISkinNode tile = Object.FindObjectsOfType<UISkinNode>().Single(n => n._skinId == 3);
            tile._btnSkin.OnPointerClick(new PointerEventData(EventSystem.current));
            // The choice is saved to PlayerPrefs on the tap itself, before any wait.
            Assert.Equal(3, PlayerPrefs.GetInt("SelectedSkin"));
            Wait(2.5f);
            MaterialPropertyBlock colour = new MaterialPropertyBlock();
            // The colour is read from the first ball's per-renderer property block, not from its
            // material, and its alpha is expected to be 0.
            SnakeManager.Instance.GetPlayerSnake().Balls[0]._sphere.GetComponent<MeshRenderer>().GetPropertyBlock(colour);
            Assert.Equal(new Color(80 / 255f, 220 / 255f, 140 / 255f, 0), colour.GetColor("_Color"));

            Click(Gallery + "/_btnGetSkin");
            WaitForServer(() => IsActive(Lottery));
            int won = SkinManager.Instance.CurrentLotterySkin;
            // 450 coins less a draw of 200 leaves 250, and the next draw's cost reads 250, so the
            // price has risen by 50 after one draw.
            Assert.Equal(250, user.Coins);
            Assert.True(user.HasSkin(won));
            Assert.Equal("250", TextAt(Gallery + "/_topBar/_txtCoin"));
            Assert.Equal("250", TextAt(Gallery + "/_btnGetSkin/_txtCost"));
            // The won skin is added to the owned list, which then holds 3 skins.
            Assert.Equal(3, SkinManager.Instance.GetCurrentSkins().Count);

            WaitUntil(() => IsActive(Lottery + "/_btnClose"), 12);
            Wait(1.5f); // the won skin slides in
            Click(Lottery + "/_btnClose");
            Wait(0.1f);
            Assert.False(IsActive(Lottery));
            // Closing the lottery makes the won skin the selected one.
            Assert.Equal(won, PlayerPrefs.GetInt("SelectedSkin"));
            AssertRanClean();
        }

        [Fact]
        public void EachPurchaseRaisesThePriceAndTooFewCoinsShowTheConfirmBox()
        {
            GameServer.UserRecord user = LaunchWithCoins(250);
            Assert.Equal("200", TextAt("UI_Canvas/GameStartUI/_btnBuySkin/_txtSkinCost"));
            Click("UI_Canvas/GameStartUI/_btnBuySkin");
            WaitForServer(() => IsActive(Lottery));
            Assert.Equal(50, user.Coins);
            Assert.Equal("250", TextAt("UI_Canvas/GameStartUI/_btnBuySkin/_txtSkinCost"));
            Assert.Equal("50", TextAt("UI_Canvas/GameStartUI/_txtCoin"));

            Click("UI_Canvas/GameStartUI/_btnBuySkin");
            Wait(0.1f);
            // With 50 coins against a price of 250 the draw is refused and a confirm box is shown
            // instead.
            Assert.Equal("Not enough coins", TextAt("UI_Canvas/UIConfirmBox(Clone)/_title"));
            Assert.Equal("Complete more challenges to earn coins", TextAt("UI_Canvas/UIConfirmBox(Clone)/_detail"));
            Click("UI_Canvas/UIConfirmBox(Clone)/_btnConfirm");
            Wait(0.1f);
            Assert.False(IsActive("UI_Canvas/UIConfirmBox(Clone)"));
            // Only the first draw reached the server; the refused one sent no get_skin request.
            Assert.Single(Requests("/account/get_skin"));

            // The purchase count is the server's, so the price holds on the next launch.
            Restart();
            // Waiting on BuySkinTime, not on coins, ensures the purchase count has been fetched
            // before the price is read.
            WaitForServer(() => GameManager.GetInstance().BuySkinTime == 1);
            WaitForMenu();
            Assert.Equal("250", TextAt("UI_Canvas/GameStartUI/_btnBuySkin/_txtSkinCost"));
            AssertRanClean();
        }
    }
}
