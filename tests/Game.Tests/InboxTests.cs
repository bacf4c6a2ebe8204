using System;
using System.Linq;
using UnityEngine;
using Xunit;
using GameScene = CationGameController.GameScene;

using static Game.Tests.Seeded;

namespace Game.Tests
{
    // The present box, the missions, the items, the level bar and the reward catalogue, as the seeded player.
    public class InboxTests : IDisposable
    {
        /// <summary>
        /// Null until Reach or a test's own NewServer, so Dispose uses ?. for a test that fails
        /// before either runs.
        /// </summary>
        GameServer.Server server;
        public void Dispose() { server?.Stop(); }

        /// <summary>
        /// Evaluated on every use, so it needs the server to exist: reading it before NewServer
        /// throws.
        /// </summary>
        GameServer.Player Seeded => server.FindPlayer(100001);

        // The seeded player at Home without the day's login bonus (no popup, no extra present) taps its way to a scene.
        string Reach(params string[] taps)
        {
            // Keeps a server the test has already made and seeded. Seeding tests set the field
            // first so Reach does not start over without their changes.
            server ??= NewServer();
            // Marks today's bonus as given, in the same yyyy/MM/dd form. Home then opens without
            // the bonus popup or its extra present, which would shift present ids and counts.
            Seeded.lgbDay = DateTime.Now.ToString("yyyy/MM/dd");
            // The field is passed by ref, so whatever server Open leaves in it is the one later
            // asserts read.
            Open(ref server, GameScene.CationHome);
            while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();
            foreach (var t in taps) Go(t);
            return HostScreen.Print();
        }

        static string Go(string name)
        {
            Tap(name);
            // A tap that changes scene would otherwise print the scene being left.
            RunUntil(() => !CationGameController.Instance.isChangingScene);
            return HostScreen.Print();
        }

        /// <summary>
        /// Only present rows count. Distinct counts a name printed more than once a single time.
        /// </summary>
        static string[] Rows(string screen) => screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("[Claim_Present_")).Distinct().ToArray();

        // Newest first, then oldest first; the filter to koban only; claiming one adds its koban to the top bar and removes
        // the row; claim all asks, then empties the box and goes back Home.
        [Fact]
        public void ThePresentBoxSortsFiltersAndClaimsOneThenAll()
        {
            string s = Reach("Present");
            // The seeded box holds presents 001 to 004, shown with the highest id first.
            Assert.Equal(new[] { "[Claim_Present_004]", "[Claim_Present_003]", "[Claim_Present_002]", "[Claim_Present_001]" }, Rows(s));
            Assert.Equal(new[] { "[Claim_Present_001]", "[Claim_Present_002]", "[Claim_Present_003]", "[Claim_Present_004]" }, Rows(Go("SortViewButton")));
            Go("FilterButton");
            // Each tap turns one type off, leaving koban, so only the koban present 001 stays.
            foreach (var t in new[] { "TypeOthers", "TypeGoron", "TypeNyapo", "TypeZeni", "TypeMiko", "TypeBusho" }) Tap(t);
            Assert.Equal(new[] { "[Claim_Present_001]" }, Rows(Go("ConfirmButton")));
            s = Go("Claim_Present_001");
            Assert.Contains("dialog uiClaimConfirmDialog(Clone)", s);
            s = Go("Close");
            // The top bar prints the new koban with a thousands separator, and the server holds
            // the same 1,010.
            Assert.Contains("\"1,010\"", s);
            Assert.Equal(1010, Seeded.gd.slf.kb);
            // The filter is still koban only, so nothing is left to show.
            Assert.Empty(Rows(s));
            Go("FilterButton");
            Go("TypeAll");
            // Back to All: the three presents not yet claimed.
            Assert.Equal(3, Rows(Go("ConfirmButton")).Length);
            Assert.Contains("dialog YesNo", Go("ClaimAllButton"));
            Go("Decide");
            Go("Close");
            Assert.Empty(Seeded.prs);
            // 53,000 is the seeded 50,000 plus the zeni in the three remaining presents.
            Assert.Equal(53000, Seeded.gd.slf.zn);
            Assert.True(SceneIs(GameScene.CationHome), HostScreen.Print());
        }

        // The box shows 100 a page (the page navigator moves between them); claim all takes the page's first 100 only.
        [Fact]
        public void ThePresentBoxPagesByAHundredAndClaimAllTakesAHundred()
        {
            server = NewServer();
            // Added to the four seeded presents, 150 in all: 100 on page one and 50 on page two.
            for (int i = 0; i < 146; i++) Seeded.AddPresent(new RewardData.NetworkData { rt = (byte)RewardTypeEnum.ZENI, num = 1, src = 1 });
            string s = Reach("Present");
            Assert.Equal(100, Rows(s).Length);
            Assert.Contains("\"1/2\"", s);
            s = Go("nextButton");
            Assert.Equal(50, Rows(s).Length);
            Assert.Contains("\"2/2\"", s);
            Go("prevButton");
            // Back on page one, newest first. The first 100 rows are the last 100 one-zeni
            // presents added.
            Go("ClaimAllButton");
            Go("Decide");
            // 150 − 100 = 50 left: the four seeded and the 46 oldest added.
            Assert.Equal(50, Seeded.prs.Count);
            Assert.Equal(50000 + 100, Seeded.gd.slf.zn);   // the newest 100, each of one zeni
        }

        // A card beyond the card storage stays in the box, and the claim answers with the "owned limit" dialog.
        [Fact]
        public void AClaimBeyondTheMostOwnedShowsTheLimitDialogAndKeepsThePresent()
        {
            server = NewServer();
            // The card limit equals the cards already owned, so any new card is over it.
            Seeded.gd.slf.cdl = Seeded.gd.cd.Length;
            Seeded.AddPresent(new RewardData.NetworkData { rt = (byte)RewardTypeEnum.CARD, rid = 1, num = 1, src = 1 });
            Reach("Present");
            // Id 005 follows the four seeded presents. It holds only because Reach keeps the bonus
            // present out.
            string s = Go("Claim_Present_005");
            Assert.Contains(LocalizationManager.GetValue("MSG_GENERAL_OWNED_LIMIT"), s);
            Assert.Contains(Seeded.prs, x => x.id == 5);
            // No card was added by the refused claim.
            Assert.Equal(Seeded.gd.slf.cdl, Seeded.gd.cd.Length);
        }

        // Each tab shows its missions; claiming one marks it claimed, its reward goes to the box, and the dialog links there.
        [Fact]
        public void MissionsShowEachTabAndClaimOneIntoThePresentBox()
        {
            string s = Reach("Task");
            Assert.Contains("\"001 / 002\"", s);                     // the normal tab: one of two cleared
            Assert.Contains("\"001 / 001\"", Go("DButton"));
            Assert.Contains("[Claim_Mission_11]", HostScreen.Print());
            Assert.Contains("\"000 / 001\"", Go("WButton"));
            Assert.DoesNotContain("[SDButton]", s);                    // no start-dash or limited missions: no tabs
            Assert.DoesNotContain("[LButton]", s);
            Go("NButton");
            s = Go("Claim_Mission_1");
            Assert.Contains("dialog rewardClaimDialog(Clone)", s);
            // rw 1 is the claimed mark on the server's mission record.
            Assert.Equal(1, Seeded.gd.ml.Single(m => m.id == 1).rw);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<MissionCard>().Single(c => c.name == "Claim_Mission_1").transform
                .GetComponentsInChildren<UnityEngine.UI.Image>(), i => i.name == "_claimedImage" && i.gameObject.activeInHierarchy);
            var present = Seeded.prs.Last();
            Assert.Equal((5, 4), (present.rn, present.src));
            // Tap with a scene also waits until that scene is up.
            Tap("ToPresent", GameScene.Present);
            // Row names carry the id as three digits.
            Assert.Contains("[Claim_Present_" + present.id.ToString("000") + "]", HostScreen.Print());
        }

        // Claim all claims the tab's cleared, unclaimed missions only.
        [Fact]
        public void ClaimAllClaimsTheTabsClearedMissionsOnly()
        {
            server = NewServer();
            // Both normal missions are now cleared. wml[0] is cleared too, but it sits on another
            // tab and must stay unclaimed.
            Seeded.gd.ml[1].cl = 1;
            Seeded.gd.wml[0].cl = 1;
            Reach("Task", "NButton", "ClaimAllButton");
            Assert.All(Seeded.gd.ml, m => Assert.Equal(1, m.rw));
            Assert.Equal(0, Seeded.gd.wml[0].rw);
        }

        // The item list shows the seeded resources and items by tab; the small food ticket's Use opens the food recovery
        // dialog, and using one there lowers its row's count; the koban row's Shop button opens the shop.
        [Fact]
        public void TheItemListShowsTheSeededItemsByTabAndGoesToTheShop()
        {
            string s = Reach("Base_Open", "Button_Others", "BtnItem");
            var slf = Seeded.gd.slf;
            // Printed with thousands separators, as the screen shows them.
            foreach (var n in new[] { slf.kb, slf.lp, slf.zn, slf.pf }) Assert.Contains("\"" + n.ToString("#,##0") + "\"", s);
            s = Go("RecoverButton");
            var it = Seeded.gd.it;
            // One Use button per food ticket size, and none for anything else.
            Assert.Equal(3, s.Split('\n').Count(l => l.Trim() == "[UseBtn]"));
            foreach (var n in new[] { it.frs, it.frm, it.frl }) Assert.Contains("\"" + n + "\"", s);
            Assert.DoesNotContain("[ShopBtn]", s);                     // the resources' rows are gone
            Assert.Contains("(ShopFoodRecoverDialogController)", Go("ITEM_7/UseBtn"));
            Go("Ticket_7/Btn");
            Go("Yes");
            // Spaces are stripped because the layout pads the text. The row's label is followed by
            // its count, now 2.
            Assert.Contains("\"兵糧を10回復\"\n\"2\"", Go("Cancel").Replace(" ", ""));
            Assert.Equal(2, it.frs);
            Go("ResourceButton");
            Tap("ShopBtn", GameScene.ShopMain);
            // backScene makes the shop's back button return to the item list.
            Assert.Equal(GameScene.ItemMain, ShopMain.backScene);
        }

        // Home's level bar: level 30 with 44,700 exp is 1,200 into the level's 3,000 (PlayerLevelData): 40% of the bar.
        [Fact]
        public void HomesLevelBarShowsTheLevelAndTheExpIntoIt()
        {
            Reach();
            // Single: Home must hold exactly one level bar.
            var bar = CationHomeMain.instance.GetComponentsInChildren<PlayerLevelController>().Single();
            // The fields are private and read by reflection, so renaming them breaks this test
            // when it runs, not when it builds.
            var f = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            Assert.Equal("30", ((TMPro.TMP_Text)typeof(PlayerLevelController).GetField("playerLevelText", f).GetValue(bar)).text);
            var mask = (RectTransform)typeof(PlayerLevelController).GetField("expMask", f).GetValue(bar);
            var full = (RectTransform)typeof(PlayerLevelController).GetField("expBase", f).GetValue(bar);
            // 1,200 / 3,000 = 0.4 of the base's width, compared to three decimal places.
            Assert.Equal(0.4f * full.rect.width, mask.rect.width, 3);
        }

        // The reward catalogue shows the running request's friendship rewards (AffectionRewardData of request 17), and
        // its "to Present" button opens the box.
        [Fact]
        public void TheRewardCatalogueShowsTheRequestsRewardsAndLeadsToThePresentBox()
        {
            string s = Reach("Base_Open", "Button_Sortie", "RewardList");
            Assert.True(SceneIs(GameScene.CationReward), s);
            Assert.Contains("[rq_17]", s);
            foreach (var t in new[] { "\"x20\"", "\"x1000\"", "300", "100" }) Assert.Contains(t, s);
            Tap("ToPresent", GameScene.Present);
        }

        // The wrestle banner shows its tiers' place rewards; the war banner its streak, occupy and placement tables.
        [Fact]
        public void TheRewardCatalogueShowsTheWrestleAndWarTables()
        {
            Reach("Base_Open", "Button_Sortie", "RewardList");
            // Only active rows count, because a hidden list's items still exist as objects.
            int Rows<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().Count(r => r.gameObject.activeInHierarchy);
            string s = Go("wr");
            Assert.Equal(5, Rows<WrestleRewardItemController>());       // WrestleRankingRewardData version 1
            Assert.Contains("\"" + LocalizationManager.GetValue("MSG_WRESTLE_TIER_2") + "\"", s);
            Go("wa");
            // Switching banners must hide the wrestle rows, not leave them counted.
            Assert.Equal(0, Rows<WrestleRewardItemController>());
            Assert.Equal(5, Rows<WarRewardItem>());                      // placement: 2 daily, 3 total
            // The streak label is the count followed by the localized suffix.
            Assert.Contains("\"10" + LocalizationManager.GetValue("MSG_WAR_WIN_STREAK") + "\"", Go("StreakRewardButton"));
            Assert.Equal(3, Rows<WarRewardItem>());
            Go("OccupyRewardButton");
            Assert.Equal(7, Rows<WarRewardItem>());                      // 2 daimyo win, 2 end occupy, 3 occupy
        }
    }
}
