using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using GameScene = CationGameController.GameScene;

using static Game.Tests.Seeded;

namespace Game.Tests
{
    // The profile, friends, rankings and battle reports, as the seeded player among the seeded others.
    public class SocialTests : IDisposable
    {
        GameServer.Server server;
        /// <summary>
        /// The null check covers a test that fails before Open has started the server; xUnit makes
        /// a new instance for each test, so this runs after every one.
        /// </summary>
        public void Dispose() { server?.Stop(); }

        /// <summary>
        /// Looked up on each use, so asserts read the server's state at that moment.
        /// </summary>
        GameServer.Player Seeded => server.FindPlayer(100001);

        // The seeded player's Others menu.
        void LogInToMenu() { Open(ref server, GameScene.Menu); }

        // Another player's profile, as a ranking or friend row opens it.
        string OpenProfile(string uid)
        {
            LogInToMenu();
            // Set before the scene change, as the row does, so the profile scene opens on this
            // player.
            global::Profile.pId = uid;
            CationGameController.Instance.ChangeScene(GameScene.Profile);
            RunUntil(() => SceneIs(GameScene.Profile));
            return HostScreen.Print();
        }

        // The own profile shows name, ID, level, helper card and rankings; the name edit keeps 10 characters of what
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
            // Thirteen characters are typed; the asserts below expect the first ten, "Nekomaru12".
            Assert.True(HostInput.Type("textInput", "Nekomaru12345"), HostScreen.Print());
            Tap("Confirm");
            // Both the server's record and the client's copy are checked, since the name has to
            // survive a restart as well as show now.
            Assert.Equal("Nekomaru12", Seeded.gd.slf.nm);
            Assert.Equal("Nekomaru12", GameData.Instance.playerData.name);
            Assert.Contains("Nekomaru12", HostScreen.Print());
            Tap("IntroEdit");
            Assert.True(HostInput.Type("textInput", "にゃんにゃん"));
            Tap("Confirm");
            Assert.Equal("にゃんにゃん", Seeded.cmt);
        }

        // Another player's profile is followed and unfollowed with a YesNo each time; the server's follows change.
        [Fact]
        public void AnotherPlayersProfileIsFollowedAndUnfollowed()
        {
            var s = OpenProfile("100003");
            Assert.Contains("Kotaro", s);
            // The seeded player does not follow Kotaro at the start, so only the follow button is
            // shown.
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
            OpenProfile("100003");
            // Changed on the server's copy after the profile is open, so the setting meets the
            // follow request and not the profile's first load.
            Seeded.gd.slf.fol = 0;
            Tap("FollowButton");
            var s = Tap("Decide");
            // This holds only while the seeded player starts with no follows.
            Assert.Empty(Seeded.follows);
            Assert.Contains("[FollowButton]", s);
        }

        // A player below level 7 has no village yet: their profile's village button gives the code's notice, no visit.
        [Fact]
        public void AVillageBelowLevelSevenIsNotVisited()
        {
            OpenProfile("100004");                                            // Mikan, level 5
            var s = Tap("GoVillageButton");
            Assert.Contains("Mikanの村はまだありません", s);
            Assert.True(SceneIs(GameScene.Profile));
        }

        // Followers are listed; a search by name finds a seeded player, who is followed from the row (after a YesNo),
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
            // Row and tab share the name FollowButton; the row's comes first while the search
            // results cover the tab.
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

        // The follower tab sorted by player level both ways (a cancelled sort changes nothing), then filtered to one
        // property of the helper cards (Mikan's card 2 is earth, Hanako's card 3 wind).
        [Fact]
        public void FriendsSortByLevelAndFilterByProperty()
        {
            LogInToMenu();
            Tap("BtnFriend", GameScene.Friend);
            Tap("FollowerButton");
            Tap("SortButton");
            Tap("PLAYER_LEVEL");
            Tap("Ascending");
            // Switching tabs away and back reprints the list, which shows that the cancelled sort
            // left the order unchanged.
            Tap("No");                                                        // cancelled: the tab keeps its order
            Tap("FollowButton");
            var s = Tap("FollowerButton");
            // IndexOf gives -1 for a missing name, so this range also fails when Hanako is absent;
            // it passes only when she is listed before Mikan.
            Assert.InRange(s.IndexOf("\"Hanako\""), 0, s.IndexOf("\"Mikan\""));
            Tap("SortButton");
            Tap("PLAYER_LEVEL");
            Tap("Ascending");
            s = Tap("Yes");
            Assert.InRange(s.IndexOf("\"Mikan\""), 0, s.IndexOf("\"Hanako\""));
            Tap("SortButton");
            Tap("Descending");
            s = Tap("Yes");
            Assert.InRange(s.IndexOf("\"Hanako\""), 0, s.IndexOf("\"Mikan\""));
            Tap("FilterButton");
            Tap("Property_1");
            s = Tap("FriendFilterYes");
            Assert.Contains("\"Mikan\"", s);
            Assert.DoesNotContain("\"Hanako\"", s);
        }

        // The daimyo friendship table opens at the player's own page with its row; Right pages on, ToPlayer jumps back,
        // a table's banner shows that table, and a row opens that player's profile.
        [Fact]
        public void RankingsPageJumpToSelfAndOpenAProfile()
        {
            LogInToMenu();
            // Set before the table opens, so the first page holds three rows and Mikan falls on
            // the second.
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
            Assert.Contains("\"2100\"", s);                                    // Kotaro's friendship
            Assert.Contains("[RankingType2]", s);                             // a banner a table
            s = Tap("RankingType2");
            Assert.Contains("\"2600\"", s);                                    // his mock battle points
            Assert.DoesNotContain("\"2100\"", s);
            s = Tap("RankingItem(Clone)", GameScene.Profile);                 // the page's last row: Hanako, third
            Assert.Contains("Hanako", s);
        }

        // The debug start (nothing in the menus opens the reports) logs in and opens the report list, which shows the seeded
        // reports; public and protect mark a report, protect keeps it from Delete, and without it Delete removes it; a report's
        // replay button hands it to the replay scene, loaded over the list, which plays its seeded replay to the end window.
        [Fact]
        public void ReportsProtectDeleteAndReplay()
        {
            DebugStart(ref server, GameScene.ReportMain);
            var s = HostScreen.Print();
            // Lines are trimmed because the print indents nested objects; an exact match counts
            // only the banners themselves.
            Assert.Equal(3, s.Split('\n').Count(l => l.Trim() == "[ReportBanner(Clone)]"));
            Tap("Protect");                                                   // the last row: report 3
            // Protect sets bit 2 of flg and Public sets bit 32, each checked on its own through
            // the mask.
            Assert.Equal(2, Seeded.reports.Single(r => r.id == 3).flg & 2);
            Tap("Public");
            Assert.Equal(32, Seeded.reports.Single(r => r.id == 3).flg & 32);
            Tap("Delete");
            Assert.Equal(3, Seeded.reports.Count);
            // A second Protect clears the mark, so the Delete after it is not refused.
            Tap("Protect");
            Tap("Delete");
            Assert.DoesNotContain(Seeded.reports, r => r.id == 3);
            Assert.Equal(2, HostScreen.Print().Split('\n').Count(l => l.Trim() == "[ReportBanner(Clone)]"));
            Tap("BattlePlay");                                                // now report 2
            Assert.Equal(2u, CationBattleReplayFactory.latestHeader.reportData.id);
            Assert.True(CationBattleReplayController.replayingBattle);
            // Both scenes are loaded at once because the replay is loaded over the list rather
            // than in place of it.
            Assert.True(SceneManager.GetSceneByName("BattleReplay").isLoaded);
            Assert.True(SceneManager.GetSceneByName("ReportMain").isLoaded);
            RunUntil(() => HostScreen.Print().Contains("(CationBattleReplayEndController)"), 120);
            Assert.Contains("(CationBattleReplayEndController)", HostScreen.Print());
            Assert.Equal(2, CationBattleReplayFactory.cbrd.total_turn);
            Assert.Equal(new[] { 240, 0 }, new[] { CationBattleReplayFactory.healths[0], CationBattleReplayFactory.healths[5] });   // its blows were dealt
            Tap("Back");                                                      // back to the list
            // Back unloads only the replay, and the list under it still shows the two reports that
            // are left.
            Assert.False(SceneManager.GetSceneByName("BattleReplay").isLoaded);
            Assert.Equal(2, HostScreen.Print().Split('\n').Count(l => l.Trim() == "[ReportBanner(Clone)]"));
        }
    }
}
