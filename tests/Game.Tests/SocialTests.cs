using System;
using System.Linq;
using UnityEngine;
using Xunit;
using GameScene = CationGameController.GameScene;

namespace Game.Tests
{
    // Jobs S1-S4: the profile, friends, rankings and battle reports, as the seeded player among the seeded others.
    public class SocialTests : IDisposable
    {
        GameServer.Server server;
        public void Dispose() { server?.Stop(); }

        GameServer.Player Seeded => server.FindPlayer(100001);
        static bool SceneIs(GameScene s) => CationGameController.Instance.IsSceneNow(s) && !CationGameController.Instance.isChangingScene;

        // The seeded player's install logs in, closes Home's popups and opens the Others menu.
        void LogInToMenu()
        {
            server = Net.Start();
            Seeded.publish.Add(NetConf.PublishSession);
            ClientSettingData.Instance.nLicenseAgreeID = 1;
            Net.TitleTap();
            EngineHost.RunUntil(() => SceneIs(GameScene.CationHome), 3000);
            HostScreen.RunUntilIdle();
            while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();
            Tap("Base_Open");
            Tap("Button_Others", GameScene.Menu);
        }

        static string Tap(string name, GameScene? next = null)
        {
            Assert.True(HostInput.Tap(name), "no " + name + " on\n" + HostScreen.Print());
            if (next != null) EngineHost.RunUntil(() => SceneIs(next.Value), 3000);
            HostScreen.RunUntilIdle();
            if (next != null) Assert.True(SceneIs(next.Value), "not on " + next + ":\n" + HostScreen.Print());
            return HostScreen.Print();
        }

        // S1: the own profile shows name, ID, level, helper card and rankings; the name edit keeps 10 characters of what
        // is typed and the new name stays on the server (what a restart reads); the intro edit likewise.
        [Fact]
        public void TheOwnProfileShowsThePlayerAndEditsItsNameAndIntro()
        {
            LogInToMenu();
            var s = Tap("BtnProfile", GameScene.Profile);
            Assert.Contains("Tester", s);
            Assert.Contains("\"100001\"", s);
            Assert.Contains("\"30\"", s);
            Assert.Contains("\"タマ\"", s);                                  // the helper card (card 1)
            Assert.Contains("\"3400\"", Tap("RankingButton"));              // a ranking card's points
            Tap("PlayerInfoButton");
            Tap("LeaderNameEdit");
            Assert.True(HostInput.Type("textInput", "Nekomaru12345"), HostScreen.Print());
            Tap("Confirm");
            Assert.Equal("Nekomaru12", Seeded.gd.slf.nm);
            Assert.Equal("Nekomaru12", GameData.Instance.playerData.name);
            Assert.Contains("Nekomaru12", HostScreen.Print());
            Tap("IntroEdit");
            Assert.True(HostInput.Type("textInput", "にゃんにゃん"));
            Tap("Confirm");
            Assert.Equal("にゃんにゃん", Seeded.cmt);
        }

        // S1: another player's profile is followed and unfollowed with a YesNo each time; the server's follows change.
        [Fact]
        public void AnotherPlayersProfileIsFollowedAndUnfollowed()
        {
            LogInToMenu();
            global::Profile.pId = "100003";                                   // as a ranking or friend row sets it
            CationGameController.Instance.ChangeScene(GameScene.Profile);
            EngineHost.RunUntil(() => SceneIs(GameScene.Profile), 3000);
            HostScreen.RunUntilIdle();
            var s = HostScreen.Print();
            Assert.Contains("Kotaro", s);
            Assert.DoesNotContain("[UnfollowButton]", s);
            Tap("FollowButton");
            Tap("Decide");
            Assert.Contains(100003u, Seeded.follows);
            Assert.Contains("[UnfollowButton]", HostScreen.Print());
            Tap("UnfollowButton");
            Tap("Decide");
            Assert.DoesNotContain(100003u, Seeded.follows);
            Assert.Contains("[FollowButton]", HostScreen.Print());
        }

        // Following past the player's follow limit is refused (OWNFOLLOWMAXED): no follow, the follow button stays.
        [Fact]
        public void FollowingPastTheLimitIsRefused()
        {
            LogInToMenu();
            Seeded.gd.slf.fol = 0;
            global::Profile.pId = "100003";
            CationGameController.Instance.ChangeScene(GameScene.Profile);
            EngineHost.RunUntil(() => SceneIs(GameScene.Profile), 3000);
            HostScreen.RunUntilIdle();
            Tap("FollowButton");
            var s = Tap("Decide");
            Assert.Empty(Seeded.follows);
            Assert.Contains("[FollowButton]", s);
        }

        // S2: followers are listed; a search by name finds a seeded player, who is followed from the row (after a YesNo),
        // then listed on the follow tab and made a favourite; a search by ID finds the other.
        [Fact]
        public void FriendsListFollowersSearchFollowAndFavourite()
        {
            LogInToMenu();
            Tap("BtnFriend", GameScene.Friend);
            var s = Tap("FollowerButton");
            Assert.True(s.Contains("\"Hanako\""), s);
            Assert.Contains("\"Mikan\"", s);
            Tap("SearchButton");
            Tap("SearchInput");
            Assert.True(HostInput.Type("textInput", "Kota"));
            s = Tap("PlayerNameSearch");
            Assert.Contains("\"Kotaro\"", s);
            Assert.DoesNotContain("\"Hanako\"", s);
            Tap("FollowButton");                                              // the row's (the tab's is behind it)
            Tap("Decide");
            while (HostInput.Tap("Close")) HostScreen.RunUntilIdle();
            Assert.Contains(100003u, Seeded.follows);
            s = Tap("FollowButton");                                          // now the tab
            Assert.Contains("\"Kotaro\"", s);
            Tap("FavoriteButton");
            Assert.Contains(100003u, Seeded.favs);
            Tap("SearchButton");
            Tap("SearchInput");
            Assert.True(HostInput.Type("textInput", "100004"));
            Assert.Contains("\"Mikan\"", Tap("PlayerIdSearch"));
        }

        // S3: the daimyo friendship table opens at the player's own page with its row; Right pages on, ToPlayer jumps back,
        // and a row opens that player's profile.
        [Fact]
        public void RankingsPageJumpToSelfAndOpenAProfile()
        {
            LogInToMenu();
            server.RankingPageSize = 3;
            var s = Tap("BtnRanking", GameScene.CationRanking);
            Assert.Contains("\"Tester\"", s);
            Assert.Contains("\"Hanako\"", s);
            Assert.DoesNotContain("\"Mikan\"", s);
            s = Tap("Right");
            Assert.Contains("\"Mikan\"", s);
            Assert.DoesNotContain("\"Tester\"", s);
            s = Tap("ToPlayer");
            Assert.Contains("\"Tester\"", s);
            Assert.DoesNotContain("\"Mikan\"", s);
            s = Tap("RankingItem(Clone)", GameScene.Profile);                 // the page's last row: Kotaro, third
            Assert.Contains("Kotaro", s);
        }

        // S4: the report list shows the seeded reports; protect keeps a report from Delete, and without it Delete removes it.
        [Fact]
        public void ReportsProtectAndDelete()
        {
            LogInToMenu();
            UnityEngine.SceneManagement.SceneManager.LoadScene("ReportMain");
            HostScreen.RunUntilIdle();
            var s = HostScreen.Print();
            Assert.Equal(3, s.Split('\n').Count(l => l.Trim() == "[ReportBanner(Clone)]"));
            Tap("Protect");                                                   // the last row: report 3
            Assert.Equal(2, Seeded.reports.Single(r => r.id == 3).flg & 2);
            Tap("Delete");
            Assert.Equal(3, Seeded.reports.Count);
            Tap("Protect");
            Tap("Delete");
            Assert.DoesNotContain(Seeded.reports, r => r.id == 3);
            Assert.Equal(2, HostScreen.Print().Split('\n').Count(l => l.Trim() == "[ReportBanner(Clone)]"));
        }
    }
}
