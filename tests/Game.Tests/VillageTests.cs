using System;
using System.Linq;
using UnityEngine;
using Xunit;
using GameScene = CationGameController.GameScene;

namespace Game.Tests
{
    // The village (Village and the building classes), against the server stand-in's village protocols.
    public class VillageTests : IDisposable
    {
        GameServer.Server server;
        /// <summary>
        /// server stays null if a test fails before Open, hence the null check.
        /// </summary>
        public void Dispose() { server?.Stop(); }

        GameServer.Player Tester => server.FindPlayer(100001);

        // The seeded player reaches Home, closes its popups and taps Home's Village button.
        string EnterVillage()
        {
            Seeded.Open(ref server, GameScene.CationHome);
            while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();
            return Tap("Village");
        }

        static string Tap(string name)
        {
            Seeded.Tap(name);
            return HostScreen.Print();
        }

        // The village shows the player's name, level, free builders, each building's level and the resource panel with
        // the player's counts (its toggle slides it in); Home leaves it.
        [Fact]
        public void EnterShowsTheVillageAndHomeLeavesIt()
        {
            string s = EnterVillage();
            var v = Village.Instance();
            Assert.False(v.isHome, s);
            Assert.Contains("\"Testerの村\"", s);
            // "2/2" shows free builders against all builders. Upgrade takes it to "1/2", and a
            // bought builder to "3/3".
            Assert.Contains("\"2/2\"", s);
            // Zeni is shown with thousands separators, for example 12345 as "12,345".
            Assert.Contains("\"" + Tester.gd.slf.zn.ToString("#,##0") + "\"", s);
            Tap("ResourceToggle");
            // Once slid in, the panel sits at anchored x 0.
            Assert.Equal(0, ((RectTransform)VillageResource.Instance().transform).anchoredPosition.x);
            Assert.Equal(Tester.more["vlg"]["bd"].Count(), v.BuildingDataList.Count);
            foreach (var b in v.BuildingDataList) Assert.Contains("[Building_" + b.nUniqueID + "]", s);
            Assert.True(HostInput.Tap("Home"), s);
            EngineHost.RunUntil(() => v.isHome, 600);
            HostScreen.RunUntilIdle();
            Assert.True(v.isHome, HostScreen.Print());
        }

        // Build mode places a new lantern on the first free cell with its move handle shown; Reset before saving takes an
        // unsaved one away; moved by its handle to another cell (the handle stays shown), closing build mode saves it there
        // (a BUILD command).
        [Fact]
        public void BuildModePlacesANewBuildingAndSavingKeepsIt()
        {
            EnterVillage();
            var v = Village.Instance();
            int before = v.BuildingDataList.Count;
            Tap("InstitutionButton");
            Tap("Institution_9/BuildingStill(Clone)");
            Assert.Equal(before + 1, v.BuildingDataList.Count);
            Tap("ResetButton");
            Tap("Decide");
            Assert.Equal(before, v.BuildingDataList.Count);
            Tap("Close");
            // The move handle prints as a Selected child of the new Building.
            Assert.Contains("[Building]\n        [Selected]", Tap("Institution_9/BuildingStill(Clone)"));
            DragTo("Selected", 6, 2);
            Assert.Contains("[Building]\n        [Selected]", HostScreen.Print());
            string s = Tap("InstitutionClose");
            var bd = Tester.more["vlg"]["bd"];
            Assert.Equal(before + 1, bd.Count());
            var added = bd.Last();
            // The saved building has type 9 (the lantern) at cell (6, 2).
            Assert.Equal((9, 6, 2), ((int)added["tp"], (int)added["px"], (int)added["py"]));
            Assert.Contains("[Building_" + (int)added["uid"] + "]", s);
        }

        // In build mode a building dragged onto another's cells is refused and goes back; dragged to free cells it stays
        // there and the move is saved at once.
        [Fact]
        public void DraggingABuildingRefusesAnOccupiedCellAndKeepsAFreeOne()
        {
            EnterVillage();
            var v = Village.Instance();
            Tap("InstitutionButton");
            var lantern = v.BuildingDataList.First(b => b.nUniqueID == 5);
            DragTo("Building_5", 4, 0);
            // The lantern, uid 5, starts at (6, 0). Cell (4, 0) is occupied, so it stays where it
            // was.
            Assert.Equal((6, 0), (lantern.nPosX, lantern.nPosY));
            Assert.Equal(v.gridPos[6][0], GameObject.Find("Building_5").transform.localPosition);
            DragTo("Building_5", 6, 2);
            Assert.Equal((6, 2), (lantern.nPosX, lantern.nPosY));
            Assert.Equal(v.gridPos[6][2], GameObject.Find("Building_5").transform.localPosition);
            var saved = Tester.more["vlg"]["bd"].First(b => (int)b["uid"] == 5);
            Assert.Equal((6, 2), ((int)saved["px"], (int)saved["py"]));
        }

        // Drags a building (or its move handle) by the screen distance from where the building stands to the grid cell (x, y).
        static void DragTo(string name, int x, int y)
        {
            var b = GameObject.Find(name).GetComponentInParent<Building>().transform;
            var cam = Village.Instance().GetComponent<Camera>();
            // gridPos is local to the building's parent, so the cell is taken to world space
            // first. The drag is the screen difference between that cell and where the building
            // stands now.
            var d = cam.WorldToScreenPoint(b.parent.TransformPoint(Village.Instance().gridPos[x][y])) - cam.WorldToScreenPoint(b.position);
            Assert.True(HostInput.Drag(name, d.x, d.y));
            HostScreen.RunUntilIdle();
            // The extra frames let the dragged building settle or move back before its position is
            // checked.
            EngineHost.RunFrames(30);
        }

        // A background chosen from the list and decided is saved as the village's background.
        [Fact]
        public void ChoosingABackgroundAndDecidingSavesIt()
        {
            EnterVillage();
            Tap("BackgroundButton");
            Tap("BackgroundStill_2");
            Tap("BackgroundDecide");
            Assert.Equal(2, (int)Tester.more["vlg"]["bid"]);
        }

        // A building's option lists its type's avatars; the castle's last one (set 2) chosen and decided is saved, and after
        // a restart the castle wears it and its option shows it chosen.
        [Fact]
        public void ChoosingABuildingsAvatarAndDecidingKeepsIt()
        {
            EnterVillage();
            Tap("Building_1");
            Tap("AvatarStill(Clone)");
            Tap("Decide");
            Assert.Equal(2, (int)Tester.more["vlg"]["bd"].First(b => (int)b["uid"] == 1)["aid"]);
            EnterVillage();
            Assert.Equal(2001, GameObject.Find("Building_1").GetComponent<VillageInstitution>().resourceID);
            Tap("Building_1");
            // Two avatars are listed, and the second (set 2) is the one shown on.
            Assert.Equal(new[] { false, true }, UnityEngine.Object.FindObjectsOfType<AvatarStill>().Select(a => a.GetComponent<KTUIToggle>().isOn));
        }

        // Collect takes every resource building's stock; the server adds each (capped at a day's worth) to the counters,
        // and the resource panel shows them.
        [Fact]
        public void CollectAddsTheBuildingsResourcesToTheCounters()
        {
            EnterVillage();
            var slf = Tester.gd.slf;
            int fire = slf.pf, zeni = slf.zn;
            // The frames before Collect let the village finish loading its buildings' stock.
            EngineHost.RunFrames(60);
            string s = Tap("CollectButton");
            // castle lv2: bonus 140 %; fire hall lv2 makes 200 a day, the exchange lv1 (zeni) 100: a day's worth each
            Assert.Equal(fire + 280, slf.pf);
            Assert.Equal(zeni + 140, slf.zn);
            Assert.Equal(fire + 280, GameData.Instance.playerData.nPropFire);
            Assert.Contains("\"" + (zeni + 140).ToString("#,##0") + "\"", s);
        }

        // The rule: resources grow with the minutes since the last collection (rate a day, times the castle bonus), up to a day's.
        [Theory]
        [InlineData(720, 140, 140)]
        [InlineData(2880, 140, 280)]
        [InlineData(720, 0, 0)]
        public void ResourcesGrowWithTimeUpToADaysWorth(int minutes, int bonus, int expected)
        {
            var now = new DateTime(2026, 1, 2);
            // The extra 5 seconds put the span just past the given minutes.
            Assert.Equal(expected, GameServer.Server.ResourceMade(200, bonus, now.AddMinutes(-minutes).AddSeconds(-5), now));
        }

        // A building's Upgrade starts its construction (a builder with a timer, one builder fewer); Hide stores one.
        [Fact]
        public void UpgradeStartsAConstructionAndHideStoresABuilding()
        {
            EnterVillage();
            Tap("Building_5");
            Tap("Hide");
            string s = Tap("Decide");
            Assert.Equal(1, (int)Tester.more["vlg"]["bd"].First(b => (int)b["uid"] == 5)["ih"]);
            Assert.DoesNotContain("[Building_5]", s);
            Tap("Building_1");
            s = Tap("Upgrade");
            var castle = Tester.more["vlg"]["bd"].First(b => (int)b["uid"] == 1);
            Assert.Equal(2, (int)castle["cm"]["cm"]);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<Builder>(), b => b.name == "Builder_1");
            // The started upgrade holds one builder, leaving 1 of 2 free.
            Assert.Contains("\"1/2\"", s);
        }

        // A construction's Finish asks for FINISH_BUILD's koban price; yes completes the level at once and takes the koban.
        [Fact]
        public void FinishingAConstructionWithKobanCompletesItAndTakesTheKoban()
        {
            EnterVillage();
            Tap("Building_1");
            Tap("Upgrade");
            int koban = Tester.gd.slf.kb, price = Village.Instance().KobanCommandLookup[KobanCommandType.FINISH_BUILD].nPrice;
            Tap("Builder_1");
            Assert.Contains("小判" + price + "枚ですぐに完成させますか？", Tap("Finish"));
            string s = Tap("Decide");
            // The castle was level 2 (see Collect's bonus), so finishing makes it level 3.
            Assert.Contains("Lv2からLv3になりました", s);
            Assert.Equal(3, (int)Tester.more["vlg"]["bd"].First(b => (int)b["uid"] == 1)["lv"]);
            Assert.Equal(koban - price, Tester.gd.slf.kb);
            Assert.Equal(koban - price, GameData.Instance.playerData.nKoban);
            Tap("Close");
            Assert.Contains("[Building_1]", HostScreen.Print());
        }

        // The + by the builders buys one more builder for INCREASE_BUILD_CAT's price; a palette's free slot buys one
        // more slot of that building type for the village's price of it.
        [Fact]
        public void BuyingABuilderAndABuildingSlotTakeKoban()
        {
            EnterVillage();
            int koban = Tester.gd.slf.kb, price = Village.Instance().KobanCommandLookup[KobanCommandType.INCREASE_BUILD_CAT].nPrice;
            Assert.Contains("小判" + price + "枚で大工猫を増やしますか？", Tap("AddBuilder"));
            Assert.Contains("大工猫が2匹から3匹になりました", Tap("Decide"));
            Assert.Equal(3, (int)Tester.more["vlg"]["cl"]);
            Assert.Equal(koban - price, Tester.gd.slf.kb);
            Assert.Contains("\"3/3\"", Tap("Close"));
            Tap("InstitutionButton");
            Tap("Institution_2/AddSlot");
            Tap("Decide");
            // Building type 2 now has 3 slots.
            Assert.Equal(3, (int)Tester.more["vlg"]["bnu"][2]);
            // The slot costs 50 koban on top of the builder's price.
            Assert.Equal(koban - price - 50, GameData.Instance.playerData.nKoban);
        }

        // Tapping the spa with a visitor shows the visiting card and its gift; the server adds the zeni and sends the next visitor.
        [Fact]
        public void TheSpaVisitorGivesItsReward()
        {
            EnterVillage();
            int zeni = Tester.gd.slf.zn;
            EngineHost.RunFrames(10);
            Tap("Building_6");
            Seeded.RunUntil(() => UnityEngine.Object.FindObjectOfType<VisitorPopup>() != null, 20);
            string s = HostScreen.Print();
            // spa lv1: 100 zeni a day, times the castle's 140 %
            Assert.Equal(zeni + 140, Tester.gd.slf.zn);
            Assert.Contains("X140", s);
            // The server has set the next visitor, card 2.
            Assert.Equal(2, (int)Tester.more["vlg"]["bd"].First(b => (int)b["uid"] == 6)["vcid"]);
        }

        // Another player's village from their profile: their buildings, no build menu or resource panel, Back instead of
        // Home; a building's option shows neither Upgrade nor Hide.
        [Fact]
        public void AnotherPlayersVillageShowsWithoutEditButtons()
        {
            Seeded.Open(ref server, GameScene.CationHome);
            while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();
            // Profile reads the player id from this static, so it must be set before the scene
            // change.
            global::Profile.pId = "100003";
            CationGameController.Instance.ChangeScene(GameScene.Profile);
            Seeded.RunUntil(() => Seeded.SceneIs(GameScene.Profile));
            Seeded.Tap("GoVillageButton", GameScene.Village);
            // This waits until the village has loaded as a visited village rather than Home.
            Seeded.RunUntil(() => Village.Instance() != null && !Village.Instance().isHome, 20);
            string s = HostScreen.Print();
            Assert.False(Village.Instance().isSelf);
            Assert.Contains("\"Kotaroの村\"", s);
            Assert.Contains("[Building_2]", s);
            Assert.Contains("[Back]", s);
            Assert.DoesNotContain("[InstitutionButton]", s);
            Assert.DoesNotContain("[AddBuilder]", s);
            Assert.DoesNotContain("[Home]", s);
            Assert.DoesNotContain("[ResourceToggle]", s);
            s = Tap("Building_2");
            Assert.Contains("[Close]", s);
            Assert.DoesNotContain("[Upgrade]", s);
            Assert.DoesNotContain("[Hide]", s);
        }
    }
}
