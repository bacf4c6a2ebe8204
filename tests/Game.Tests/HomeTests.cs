using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using GameScene = CationGameController.GameScene;

using static Game.Tests.Seeded;

namespace Game.Tests
{
    // Home after login, its login-time popups, the location reward, the Others menu, the ring menu and bars.
    public class HomeTests : IDisposable
    {
        GameServer.Server server;
        public void Dispose() { server?.Stop(); }

        /// <summary>
        /// This property is named like the static class brought in by `using static`, so the class
        /// has to be reached through its global:: name.
        /// </summary>
        GameServer.Player Seeded => server.FindPlayer(100001);

        string LogInToHome()
        {
            global::Game.Tests.Seeded.Open(ref server, GameScene.CationHome);
            return HostScreen.Print();
        }

        // Closes the login-time popups (the login bonus, the announcements) as a player does.
        static string ClosePopups()
        {
            while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();
            return HostScreen.Print();
        }

        static bool Open<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().Length > 0;

        // The team's characters, the bars' numbers and the badges come from the server's player.
        [Fact]
        public void HomeAfterLoginShowsTheTeamTheBarsAndTheServersBadges()
        {
            LogInToHome();
            string screen = ClosePopups();
            var p = Seeded;
            var d = p.gd.dd[0];
            // Empty deck slots hold 0 and show no icon.
            int team = new[] { d.cid1, d.cid2, d.cid3, d.cid4, d.cid5 }.Count(id => id > 0);
            Assert.Equal(team, screen.Split('\n').Count(l => l.Trim() == "[masterCardCharaIcon(Clone)]"));
            Assert.Contains("\"" + p.gd.slf.lv + "\"", screen);
            Assert.Contains("\"" + p.gd.slf.zn.ToString("#,##0") + "\"", screen);
            Assert.Contains("\"" + GameData.Instance.playerData.nFood + "<size=24>/" + p.gd.slf.fm + "\"", screen);
            Assert.InRange(GameData.Instance.playerData.nFood, p.gd.slf.fo, p.gd.slf.fo + p.gd.slf.arf);   // a recovery tick may have come
            var home = CationHomeMain.instance;
            Assert.Equal(p.prs.Count.ToString(), home.presentCount.text);
            Assert.True(home.presentCount.gameObject.activeInHierarchy);
            // At login every announcement is unread.
            Assert.Equal(server.Home.announcements.Length.ToString(), home.announceCount.text);   // unread at login
            Assert.Equal(GameServer.Server.MissionsToClaim(p.gd).ToString(), home.missionCount.text);
            Tap("Banner_5_0", GameScene.CardMenu);                            // the BUSHOU banner
        }

        // Home's banners and buttons, the ring menu's and the Others menu's buttons lead where they say.
        [Theory]
        [InlineData("Banner_1_0", GameScene.Lottery)]
        [InlineData("Banner_4_1", GameScene.CationRanking)]
        [InlineData("Banner_6_0", GameScene.ShopMain)]
        [InlineData("ShopButton", GameScene.ShopMain)]
        [InlineData("Task", GameScene.CationTask)]
        [InlineData("Present", GameScene.Present)]
        [InlineData("Base_Open,Button_Card", GameScene.CardMenu)]
        [InlineData("Base_Open,Button_Sortie", GameScene.EventMain)]
        [InlineData("Base_Open,Button_Lottery", GameScene.Lottery)]
        [InlineData("Base_Open,Button_Shop", GameScene.Employment)]
        [InlineData("Base_Open,Button_Others", GameScene.Menu)]
        [InlineData("Base_Open,Button_Village", GameScene.Village)]
        [InlineData("Base_Open,Button_Others,BtnMission", GameScene.CationTask)]
        [InlineData("Base_Open,Button_Others,BtnProfile", GameScene.Profile)]
        [InlineData("Base_Open,Button_Others,BtnFriend", GameScene.Friend)]
        [InlineData("Base_Open,Button_Others,BtnRanking", GameScene.CationRanking)]
        [InlineData("Base_Open,Button_Others,BtnItem", GameScene.ItemMain)]
        [InlineData("Base_Open,Button_Others,BtnShop", GameScene.ShopMain)]
        [InlineData("Base_Open,Button_Others,BtnCollection", GameScene.Collection)]
        public void EachBannerAndButtonLeadsWhereItSays(string taps, GameScene scene)
        {
            LogInToHome();
            ClosePopups();
            var t = taps.Split(',');
            for (int i = 0; i < t.Length - 1; i++) Tap(t[i]);
            // The last tap goes through HostInput so a failed tap prints the screen instead of
            // waiting.
            Assert.True(HostInput.Tap(t[t.Length - 1]), HostScreen.Print());
            Assert.True(EngineHost.RunUntil(() => CationGameController.Instance.IsSceneNow(scene), 600), HostScreen.Print());
            // Stopping the server during these requests would fail them.
            HostScreen.RunUntilIdle();   // the scene's first requests end before the server stops
        }

        // Android's back button at Home asks before going back to the title.
        [Fact]
        public void BackAtHomeAsksThenReturnsToTheTitle()
        {
            LogInToHome();
            ClosePopups();
            // Escape is Android's back button here.
            Assert.True(HostInput.Key("Escape"));
            HostScreen.RunUntilIdle();
            Assert.Contains("dialog YesNo", HostScreen.Print());
            Tap("Decide", GameScene.Title);
        }

        // The first Home of a day opens the login bonus with today stamped and its reward in the present box; not again that day.
        [Fact]
        public void TheLoginBonusOpensOnceADayWithTodayStamped()
        {
            LogInToHome();
            Assert.True(Open<LoginBonusController>());
            var today = UnityEngine.Object.FindObjectsOfType<LoginBonusDetailController>().Single(d => d.settledToday.activeSelf);
            Assert.Equal("1日目", today.dayValue.text);
            // Day 1 is recorded on the server and its reward is put in the present box.
            Assert.Equal(1, Seeded.lgb[1]);
            Assert.Contains(Seeded.prs, x => x.src == server.Home.loginBonusSource);
            ClosePopups();
            Assert.False(Open<LoginBonusController>());

            // Coming back to Home through the menu the same day must not open the bonus again.
            Tap("Base_Open");
            Tap("Button_Others", GameScene.Menu);
            Tap("Back", GameScene.CationHome);
            Assert.False(Open<LoginBonusController>());
        }

        // The next day moves the stamp on a day: yesterday's day is settled, today's is the next.
        [Fact]
        public void TheNextDaysLoginBonusStampsTheNextDay()
        {
            // The server is made without logging in, so the login bonus changes below are in place
            // before Home asks for them.
            server = NewServer();
            // Day 3 was stamped yesterday, so today stamps day 4 and three days show settled.
            Seeded.lgb[1] = 3;
            Seeded.lgbDay = DateTime.Now.AddDays(-1).ToString("yyyy/MM/dd");
            LogInToHome();
            var days = UnityEngine.Object.FindObjectsOfType<LoginBonusDetailController>().Where(d => d.gameObject.activeInHierarchy).ToArray();
            Assert.Equal("4日目", days.Single(d => d.settledToday.activeSelf).dayValue.text);
            Assert.Equal(3, days.Count(d => d.settled.activeSelf));
        }

        // With no location the reward claims nothing; near its place it claims it and Go to Present finds it; far, nothing.
        [Theory]
        [InlineData(null, 0f, false)]
        [InlineData(35.6815f, 139.7670f, true)]
        [InlineData(34.7025f, 135.4959f, false)]
        public void TheLocationRewardClaimsOnlyNearItsPlace(float? latitude, float longitude, bool claims)
        {
            LogInToHome();
            ClosePopups();
            // A null latitude means no location is known.
            LocationService.HostSet(latitude, longitude);
            int presents = Seeded.prs.Count;
            string screen = Tap("LocationReward");
            Assert.True(Open<LocationRewardDialogController>(), screen);
            // The reward is counted as claimed once its id 1 is in lrdGot. It is also a new
            // present.
            Assert.Equal(claims, Seeded.lrdGot.Contains(1));
            Assert.Equal(presents + (claims ? 1 : 0), Seeded.prs.Count);
            if (!claims) return;
            Assert.Contains("[GoPresent]", screen);
            Tap("GoPresent", GameScene.Present);
            // The newest present's id, written with three digits, names its claim button.
            Assert.Contains("[Claim_Present_" + Seeded.prs.Max(x => x.id).ToString("000") + "]", HostScreen.Print());
        }

        // The helper reward (its reward in the box), the last ranking's place, then the featured card's talk, in turn.
        [Fact]
        public void TheHelperRewardTheLastRankingAndTheFeaturedCardsTalkShowInTurn()
        {
            server = NewServer();
            // Today's login bonus is marked done and every announcement is marked seen, so the
            // popups under test come first.
            Seeded.lgbDay = DateTime.Now.ToString("yyyy/MM/dd");
            Seeded.annSeen.AddRange(server.Home.announcements);
            Seeded.hn = 3;
            // A 300-zeni helper reward from a player helped 3 times; the dialog shows both
            // numbers.
            Seeded.hlpr = new RewardData.NetworkData { rt = (byte)RewardTypeEnum.ZENI, num = 300, src = 1 };
            server.Home.prevRank = 5;
            // The expected talk line comes from card 8's talk key.
            server.Home.lotteryFeatureCards = new[] { 8 };
            int presents = Seeded.prs.Count;
            string screen = LogInToHome();
            Assert.Contains(string.Format(LocalizationManager.GetValue("MSG_GENERAL_DIALOGBODY_SUPPORTER_CHOSEN"), 3), screen);
            Assert.Contains("\"×300\"", screen);
            Assert.Equal(presents + 1, Seeded.prs.Count);
            screen = Tap("Close");
            Assert.Equal("5", UnityEngine.Object.FindObjectOfType<PrevRankingController>().currRank.text);
            Assert.Contains("(PrevRankingController)", screen);
            screen = Tap("Cancel");
            Assert.Contains("(TalkController)", screen);
            Assert.Contains(LocalizationManager.GetValue("MSG_TALK_LOTTERY_08_001"), screen);
        }

        // On a device whose culture's calendar is not the Gregorian one (ar-SA: Umm al-Qura), the server's dates still read:
        // Home's load ends (the missions badge) and the login bonus, then the last ranking with its month, show.
        [Fact]
        public void OnADeviceWithAnotherCalendarHomeLoadsAndShowsTheLoginBonusAndTheLastRanking()
        {
            var culture = CultureInfo.CurrentCulture;
            // The culture is process-wide for this thread; the finally block puts it back even
            // when an assertion fails.
            CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
            try
            {
                server = NewServer();
                Seeded.annSeen.AddRange(server.Home.announcements);
                server.Home.prevRank = 5;
                // Old messages are cleared so only exceptions from this login count.
                lock (Debug.Messages) Debug.Messages.Clear();
                LogInToHome();
                Assert.Equal(GameServer.Server.MissionsToClaim(Seeded.gd).ToString(), CationHomeMain.instance.missionCount.text);
                Assert.True(Open<LoginBonusController>(), HostScreen.Print());
                Tap("Click");
                var ranking = UnityEngine.Object.FindObjectOfType<PrevRankingController>();
                // DateTime.Year and Month are always Gregorian, so the expected text stays
                // Gregorian whatever the culture. The page must match it under ar-SA.
                var month = DateTime.Now.Date.AddDays(-14);
                Assert.Equal(string.Format(LocalizationManager.GetValue("MSG_PLAYER_DIALOGBODY_RANKING_PLACEMENT"), month.Year, month.Month), ranking.prevDate.text);
                Assert.Equal("5", ranking.currRank.text);
                lock (Debug.Messages) Assert.DoesNotContain(Debug.Messages, m => m.StartsWith("Exception"));
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        // A wrestle and a war phase begun since the last Home are noticed once: not again on the way back from the village.
        // (The ended phase's reward is the wrestle screen's notice.)
        [Fact]
        public void NewWrestleAndWarPhasesAreNoticedOnce()
        {
            server = NewServer();
            // Both phases are on their second day while the stored phases are 1. Today's login
            // bonus is marked done so it does not open first.
            server.WrestleStart = server.WarStart = DateTime.Today.AddDays(-1);   // both on their second day
            Seeded.wrph = Seeded.waph = 1;
            Seeded.lgbDay = DateTime.Now.ToString("yyyy/MM/dd");
            LogInToHome();
            Assert.Contains(LocalizationManager.GetValue("MSG_WRESTLE_PHASE_CHANGE"), ClosePopups());
            Assert.Contains(LocalizationManager.GetValue("MSG_WAR_PHASE_CHANGE"), Tap("Close"));
            Assert.DoesNotContain("(KTUIConfirm)", Tap("Close"));
            Tap("Village");
            // The way back from the village must not notice the same phases again, since 2 is
            // stored by now.
            Assert.DoesNotContain(LocalizationManager.GetValue("MSG_WRESTLE_PHASE_CHANGE"), Tap("Home"));
            Assert.Equal((2, 2), (Seeded.wrph, Seeded.waph));
        }

        // The Others menu's badges come from the server; its links open their screens and Back returns.
        [Fact]
        public void TheOthersMenuShowsTheBadgesAndItsLinksLeadOnAndBack()
        {
            LogInToHome();
            ClosePopups();
            Tap("Base_Open");
            Tap("Button_Others", GameScene.Menu);
            var menu = UnityEngine.Object.FindObjectOfType<MainMenu>();
            Assert.Equal(Seeded.prs.Count.ToString(), menu.presentCount.text);
            Tap("BtnPresent", GameScene.Present);
            Tap("Back", GameScene.Menu);
            Tap("Back", GameScene.CationHome);
        }

        // The intro replay hides the menu, its header and the ring menu, and at its end they are back.
        [Fact]
        public void TheIntroReplayHidesTheMenuAndAtItsEndTheMenuAndHeaderAreBack()
        {
            LogInToHome();
            ClosePopups();
            Tap("Base_Open");
            Tap("Button_Others", GameScene.Menu);
            var screen = Tap("BtnIntro");
            Assert.DoesNotContain("[BtnIntro]", screen);
            Assert.DoesNotContain("[Back]", screen);
            RunUntil(() => HostScreen.Print().Contains("[BtnIntro]"), 120);
            screen = HostScreen.Print();
            Assert.Contains("[Back]", screen);
            Assert.Contains("\"" + LocalizationManager.GetValue("MSG_MENU_HEADER") + "\"", screen);
            Tap("Back", GameScene.CationHome);
        }

        // A scene's header shows the scene's title; its Back goes where the scene sends it; Help only where the scene has help.
        [Fact]
        public void TheSceneHeaderShowsTheTitleAndItsBackAndHelpGoWhereTheSceneSends()
        {
            LogInToHome();
            ClosePopups();
            Tap("Base_Open");
            var screen = Tap("Button_Card", GameScene.CardMenu);
            Assert.Contains("\"" + LocalizationManager.GetValue("MSG_BUSHO_HEADER") + "\"", screen);
            Assert.DoesNotContain("[Help]", screen);
            Tap("Back", GameScene.CationHome);
            Tap("Base_Open");
            Assert.Contains("\"" + LocalizationManager.GetValue("MSG_EVENT_HEADER") + "\"", Tap("Button_Sortie", GameScene.EventMain));
            Assert.Contains("(WebViewWindow)", Tap("Help"));
        }

        // The left bar's food timer counts down and the food comes at the tick.
        [Fact]
        public void TheFoodTimerCountsDownAndAddsFoodAtTheTick()
        {
            LogInToHome();
            ClosePopups();
            var timer = UnityEngine.Object.FindObjectsOfType<SyncFoodRecover>().Single(f => f.foodType == FoodType.FOOD).recoverTimeText;
            var food = UnityEngine.Object.FindObjectsOfType<SyncFood>().Single(f => f.foodType == FoodType.FOOD).foodText;
            int Seconds() { var m = timer.text.Split(':'); return int.Parse(m[0]) * 60 + int.Parse(m[1]); }
            int s0 = Seconds();
            EngineHost.RunUntil(() => Seconds() != s0, 60);   // the timer shows whole seconds of game time: start mid-second
            // Half a second after a change, reads fall mid-second, away from the boundary where
            // they could be a second off.
            EngineHost.RunFrames((int)(0.5f / EngineHost.FrameStep));
            int before = Seconds(), fo = GameData.Instance.playerData.nFood;
            EngineHost.RunFrames((int)(10 / EngineHost.FrameStep));
            Assert.Equal(before - 10, Seconds());
            // The remaining seconds plus 2 pass the tick. One tick adds arf food.
            EngineHost.RunFrames((int)((Seconds() + 2) / EngineHost.FrameStep));
            Assert.Equal(fo + Seeded.gd.slf.arf, GameData.Instance.playerData.nFood);
            Assert.StartsWith((fo + Seeded.gd.slf.arf) + "<size=24>/", food.text);
        }

        // Home's lottery banner carousel turns with its arrows; a side banner turns to the centre, the centred one opens its lottery.
        [Fact]
        public void TheLotteryBannerCarouselTurnsAndTheCentreBannerOpensItsLottery()
        {
            LogInToHome();
            ClosePopups();
            Tap("scrRgt");
            Tap("Banner2");                         // a side banner: turns to the centre, opens nothing
            // After Banner2 is centred, Banner1 is a side banner: this tap only turns the
            // carousel.
            Tap("Banner1");
            Assert.True(CationGameController.Instance.IsSceneNow(GameScene.CationHome));
            // Banner1 is now in the centre, so this tap opens its lottery.
            Tap("Banner1", GameScene.Lottery);
            Assert.Equal(2, Lottery.START_SCREEN);
            Assert.Contains("\"A kirameki card in every ten.\"", HostScreen.Print());
        }
    }
}
