/*
 * Drives the game's screens through HostInput taps and drags and HostScreen prints, playing as the
 * seeded player (id 100001). Each flow is then checked twice: once in the client's GameData and
 * once in the server's own copy of the player. Most tests let Open supply the server. The rest
 * build their own first: some run on a temp copy of the data with CardData.csv rows rewritten, and
 * some skip the screens and post protocol JSON straight to Server.Answer. Dispose stops a started
 * server and deletes any temp data folder, so every test starts on fresh files.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using GameScene = CationGameController.GameScene;

using static Game.Tests.Seeded;

namespace Game.Tests
{
    // The card menu, card list and detail, lock, helper, dismissal, team editing and team previews, as the
    // seeded player, and the server's card and team rules.
    public class CardTests : IDisposable
    {
        /// <summary>
        /// Stays null until a test builds a server or Open supplies one. Tests that need custom
        /// data or war timing assign it before calling Open.
        /// </summary>
        GameServer.Server server;

        public void Dispose()
        {
            // Port above zero is taken to mean Start ran. The protocol-only tests never start
            // their server, so they skip Stop.
            if (server?.Port > 0) server.Stop();
            // Only folders made by DataWith differ from DefaultDataDir. The shared data folder is
            // never deleted.
            if (server != null && server.DataDir != GameServer.Server.DefaultDataDir) System.IO.Directory.Delete(server.DataDir, true);
        }



        // Logs in as the seeded player (its install's session tied to it) and loads the data on the way to the card menu.
        void OpenCardMenu() { Open(GameScene.CardMenu); }

        /// <summary>
        /// The field is passed by ref, so a server a test has already built and started is the one
        /// the login uses, and whichever server ends up there is the one Dispose cleans up.
        /// </summary>
        void Open(GameScene first) { global::Game.Tests.Seeded.Open(ref server, first); }

        /// <summary>
        /// Counts only the cells parented to the list's content object. The filter test relies on
        /// cells parented elsewhere not being counted as shown.
        /// </summary>
        static CardData[] Shown() { return CardList.Instance.cardStillList.Where(c => c.transform.parent == CardList.Instance.content.transform).Select(c => c.cardData).ToArray(); }
        /// <summary>
        /// A cell's GameObject name is the path Tap uses, so tests pick cards by data and tap them
        /// through this name.
        /// </summary>
        static string Cell(CardData c) { return CardList.Instance.cardStillList.First(s => s.cardData == c).name; }
        /// <summary>
        /// Reads the server's live player object, so changes the game makes through the protocol
        /// are visible here without a reload.
        /// </summary>
        GameServer.Player Seeded { get { return server.FindPlayer(100001); } }
        /// <summary>
        /// Checks all of the server's teams, the same slots cid1 to cid5 that the server's own team
        /// check scans.
        /// </summary>
        bool InTeam(uint uid) { return Seeded.gd.dd.Any(d => new[] { d.cid1, d.cid2, d.cid3, d.cid4, d.cid5 }.Contains(uid)); }

        [Fact]
        public void HomeOpensTheCardMenuWhichOpensTheListAndTheDismissalAndBackReturns()
        {
            // Starts at home rather than the card menu, so the first tap goes through the home
            // menu button.
            Open(GameScene.CationHome);
            while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();     // the login-time popups
            Tap("Base_Open");
            Tap("Button_Card", GameScene.CardMenu);
            Tap("Button_ManageCard", GameScene.ManageCard);
            Assert.True(SceneIs(GameScene.ManageCard));
            Tap("Back", GameScene.CardMenu);
            Tap("Button_DeleteCard", GameScene.DeleteCard);
            Assert.True(SceneIs(GameScene.DeleteCard));
            Tap("Back", GameScene.CardMenu);
            Tap("Back", GameScene.CationHome);
        }

        [Fact]
        public void CardListShowsTheCardsWithLevelsAndSortsAndFiltersThem()
        {
            OpenCardMenu();
            Tap("Button_ManageCard", GameScene.ManageCard);
            // Null entries in the server's card array are not owned cards, so the expected count
            // skips them.
            int owned = Seeded.gd.cd.Count(c => c != null);
            Assert.Equal(owned, Shown().Length);
            var screen = HostScreen.Print();
            Assert.Contains("/" + GameData.Instance.playerData.nCardLimit, screen);
            // Each cell shows the total train level, then the levels still open. For example,
            // level 30 with limit 50 must print Lv</size>30<size=14>(20).
            foreach (var c in Shown()) Assert.Contains("Lv</size>" + c.nTotalTrainLevel + "<size=14>(" + (c.nTrainLevelLimit - c.nTotalTrainLevel) + ")", screen);

            // Sort_0 orders by level, and the first confirm gives descending order. Direction then
            // flips it.
            Tap("SortButton"); Tap("Sort_0"); Tap("CardSortYes");
            var levels = Shown().Select(c => c.nTotalTrainLevel).ToArray();
            Assert.Equal(levels.OrderByDescending(x => x), levels);
            Tap("SortButton"); Tap("Direction"); Tap("CardSortYes");
            levels = Shown().Select(c => c.nTotalTrainLevel).ToArray();
            Assert.Equal(levels.OrderBy(x => x), levels);
            // Sort_3 orders by raw cost and starts ascending, the reverse of the level sort's
            // starting direction.
            Tap("SortButton"); Tap("Sort_3"); Tap("CardSortYes");
            var costs = Shown().Select(c => c.nCost).ToArray();
            Assert.Equal(costs.OrderBy(x => x), costs);
            Tap("SortButton"); Tap("Direction"); Tap("CardSortYes");
            costs = Shown().Select(c => c.nCost).ToArray();
            Assert.Equal(costs.OrderByDescending(x => x), costs);
            // After the last sort the first visible cell must be the one named Card_0.
            Assert.Equal("Card_0", Cell(Shown()[0]));

            Tap("FilterButton"); Tap("Property_1"); Tap("CardFilterYes");
            // Takes every cell, shown or hidden, so the checks below can compare the filtered view
            // with the whole list.
            var all = CardList.Instance.cardStillList.Select(s => s.cardData).ToArray();
            Assert.Contains(all, c => c.nProperty == 1);
            Assert.All(all.Where(c => c.nProperty == 1), c => Assert.Contains(c, Shown()));
            // Only properties 0 to 4 are asserted hidden. Cards with a property of 5 or more are
            // not checked either way.
            Assert.All(all.Where(c => c.nProperty < 5 && c.nProperty != 1), c => Assert.DoesNotContain(c, Shown()));

            Tap("DisplayButton");       // level -> skills -> cost
            // The second display mode turns on each cell's skill view.
            Assert.True(CardList.Instance.cardStillList.First(c => c.cardData == Shown()[0]).skill.activeInHierarchy);
            Tap("DisplayButton");
            var first = Shown()[0];
            // Cost is shown as half the raw value with "#.##". For example, raw 7 prints 3.5 and
            // raw 8 prints 4.
            Assert.Contains(LocalizationManager.GetValue("MSG_GENERAL_COST") + "</size> " + (first.nCost / 2.0f).ToString("#.##"), HostScreen.Print());
        }

        [Fact]
        public void LockingACardInTheListShowsTheLockAndTheDismissalRefusesIt()
        {
            OpenCardMenu();
            Tap("Button_ManageCard", GameScene.ManageCard);
            // The card must be free of lock, team and helper, so that dismissal would otherwise
            // accept it and the refusal below comes only from the lock.
            var card = Shown().First(c => !c.isProtect && !InTeam(c.uniqueID) && c.uniqueID != GameData.Instance.playerData.uHelperId);
            // The lock mode is entered first, so the cell tap below toggles the lock instead of
            // opening the detail.
            Tap("LockButton");
            Tap(Cell(card));
            Assert.True(card.isProtect);
            Assert.True(CardList.Instance.cardStillList.First(s => s.cardData == card).cardFace.lockIcon.activeSelf);
            // The server's flag is checked too, proving the tap went through SET_CARD_PROTECT and
            // not only the client copy.
            Assert.True(Seeded.gd.cd.First(c => c.uid == card.uniqueID).is_protect);

            Tap("Back", GameScene.CardMenu);
            Tap("Button_DeleteCard", GameScene.DeleteCard);
            // The dismissal screen builds new cells, so the card is found again by its unique id.
            var cell = CardList.Instance.cardStillList.First(s => s.cardData.uniqueID == card.uniqueID);
            Assert.False(cell.GetClickable());
            Assert.Equal(LocalizationManager.GetValue("MSG_GENERAL_PROTECTED"), cell.statusText.text);
            Tap(cell.name);
            // A tap on an unclickable cell must leave the selection empty.
            Assert.Empty(CardList.Instance.selectedCardStillList);
        }

        [Fact]
        public void CardDetailShowsStatsAndSkillsAndSetsTheHelperAndTheLock()
        {
            OpenCardMenu();
            Tap("Button_ManageCard", GameScene.ManageCard);
            // The card must have a first skill, because its name and level are read from that
            // skill below.
            var card = Shown().First(c => c.uniqueID != GameData.Instance.playerData.uHelperId && !c.isProtect && c.nSkillIndex[0] > 0);
            Tap(Cell(card));
            var screen = HostScreen.Print();
            // "N0" groups thousands, so a max health of 1234 must appear as "1,234".
            Assert.Contains("\"" + card.nMaxHp.ToString("N0") + "\"", screen);
            // Cost here uses "N1", unlike the list's "#.##". Raw 8 shows as "4.0" and raw 7 as
            // "3.5".
            Assert.Contains("\"" + (card.nCost / 2.0f).ToString("N1") + "\"", screen);
            Assert.Contains("\"" + card.nTrainLevelLimit + "/100\"", screen);
            var skill = ConstData.Instance.skillData[card.nSkillIndex[0]];
            Assert.Contains("\"" + ConstData.Instance.skillBaseData[skill.nSkillBaseId].name + "\"", screen);
            Assert.Contains("\"Lv" + skill.nLevel + "\"", screen);

            Tap("Helper");
            Tap("Decide");
            // Waits for the SET_CARD_HELPER answer to reach the client before checking the
            // server's helper id.
            RunUntil(() => GameData.Instance.playerData.uHelperId == card.uniqueID, 20);
            Assert.Equal(card.uniqueID, Seeded.gd.slf.hid);
            Tap("Lock");
            RunUntil(() => card.isProtect, 20);
            Assert.True(Seeded.gd.cd.First(c => c.uid == card.uniqueID).is_protect);
            var chart = Tap("SkillChart");
            // Searches only the text after the SkillChartController marker, so the skill name must
            // appear in the chart itself and not just on the detail behind it.
            Assert.Contains("\"" + ConstData.Instance.skillBaseData[skill.nSkillBaseId].name + "\"", chart.Substring(chart.IndexOf("(SkillChartController)")));
            Tap("Back");
            // Back must destroy the detail object itself, not merely hide it.
            Assert.Null(UnityEngine.Object.FindObjectOfType<CardDetail>());
        }

        [Fact]
        public void DismissingTwoCardsAddsTheServersZeniAndPointsAndRemovesThem()
        {
            OpenCardMenu();
            Tap("Button_DeleteCard", GameScene.DeleteCard);
            var two = CardList.Instance.cardStillList.Select(s => s.cardData)
                .Where(c => !c.isProtect && !InTeam(c.uniqueID) && c.uniqueID != GameData.Instance.playerData.uHelperId).Take(2).ToArray();
            Assert.Equal(2, two.Length);
            Assert.All(CardList.Instance.cardStillList.Where(s => InTeam(s.cardData.uniqueID)), s => Assert.False(s.GetClickable()));
            int zeni = GameData.Instance.playerData.nZeni, owned = CardList.Instance.cardStillList.Count;
            // The expected zeni adds the client table's row 0 amount for each card's rank. The
            // server pays from its own CardDeleteData rows, so the figures match only while both
            // hold the same data.
            int gain = two.Sum(c => ConstData.Instance.cardDeleteData[0].GetDeleteAmount(c.nRank));
            foreach (var c in two) Tap(Cell(c));
            // The preview shows the gain with thousands grouped, for example 12000 as "12,000".
            Assert.Equal(gain.ToString("N0"), DeleteCard.Instance().receiveZeni.text);
            Tap("Confirm");
            Tap("Yes");
            // The list shrinking by two marks the DELETE answer as applied on the client.
            RunUntil(() => CardList.Instance.cardStillList.Count == owned - 2, 20);

            Assert.Equal(zeni + gain, GameData.Instance.playerData.nZeni);
            // Both sides must hold the old zeni plus the gain, so the server's total and the
            // client's copy agree.
            Assert.Equal(zeni + gain, Seeded.gd.slf.zn);
            foreach (var c in two) Assert.DoesNotContain(Seeded.gd.cd, x => x.uid == c.uniqueID);
            Assert.DoesNotContain(GameData.Instance.cardData, x => x != null && two.Any(c => c.uniqueID == x.uniqueID));
            // The card count beside the limit must drop by two as well.
            Assert.Contains((owned - 2) + "/" + GameData.Instance.playerData.nCardLimit, HostScreen.Print());
        }

        // The team editor on team 2 (swiped to; team 1 is the war team the seeded player has out), each team's name and cost shown.
        void OpenTeam2()
        {
            OpenCardMenu();
            // Tap returns the printed screen, so the first team's name and cost are read from that
            // print.
            var s = Tap("Button_ManageDeck", GameScene.ManageDeck);
            Assert.Contains("\"第1部隊\"", s);
            Assert.Contains("\"" + TeamCost(0) + "\"", s);
            // A leftward drag of 400 swipes the editor to the next team page.
            Assert.True(HostInput.Drag("horizontalScrollSnap", -400, 0));
            HostScreen.RunUntilIdle();
            // CURRENT_DECK counts from 0, so 1 is the second team.
            Assert.Equal(1, ManageDeck.CURRENT_DECK);
            s = HostScreen.Print();
            Assert.Contains("\"第2部隊\"", s);
            Assert.Contains("\"" + TeamCost(1) + "\"", s);
        }

        static string TeamCost(int team)
        {
            var d = GameData.Instance.deckData[team];
            // Sums the raw cost of filled slots and halves it. For example, raw costs 6, 5 and 4
            // give 15, shown as "7.5".
            return (Enumerable.Range(0, 5).Where(i => d.GetCardUniqueID(i) != 0).Sum(i => GameData.Instance.cardData.GetCardFromUniqueID(d.GetCardUniqueID(i)).nCost) / 2f).ToString();
        }

        /// <summary>
        /// The deck data of the page currently shown. Edits change it in place before Save, which
        /// is why tests clone it to keep a copy.
        /// </summary>
        static DeckData Editing { get { return ManageDeck.Instance().deckList.deckList[ManageDeck.CURRENT_DECK].deckData; } }
        /// <summary>
        /// Reads the Save button's disabled flag.
        /// </summary>
        static bool CanSave { get { return !GameObject.Find("Save").GetComponent<KTUIButton>().disable; } }

        [Fact]
        public void ATeamEditWithASwapANewLeaderAndANewCardIsSavedAndKeptAfterARestart()
        {
            OpenTeam2();
            // A clone is taken because the live object is edited in place by the taps below.
            var before = Editing.Clone();
            // An unchanged team cannot be saved.
            Assert.False(CanSave);
            Tap("Deck_1/Card_0");
            // Tapping one slot and then another swaps their cards, as the two checks below show.
            Tap("Deck_1/Card_1");
            Assert.Equal(before.cid2, Editing.cid1);
            Assert.Equal(before.cid1, Editing.cid2);
            Tap("Deck_1/Card_2");
            Tap("Leader");
            // The leader is stored as slot number plus one, so selecting slot index 2 gives ldr 3.
            Assert.Equal(3, Editing.ldr);
            var team = new[] { Editing.cid1, Editing.cid2, Editing.cid3 }.Select(u => GameData.Instance.cardData.GetCardFromUniqueID(u)).ToArray();
            // The new card must have a base id different from the three cards already in the team,
            // since a team refuses two cards of one base.
            var added = CardList.Instance.cardStillList.Select(c => c.cardData).First(c => team.All(t => t.nCardBaseId != c.nCardBaseId));
            Tap("Deck_1/Card_3");
            Tap("cardList/" + Cell(added));
            Assert.Equal(added.uniqueID, Editing.cid4);
            Tap("Formation_3");
            // JointSkillEquip turns the skill index into the number of its equip button.
            Tap("Equip_" + JointSkillEquip(19));
            Assert.Equal(3, Editing.fid);
            Assert.Contains(19, new[] { Editing.jsid1, Editing.jsid2, Editing.jsid3 });
            Assert.True(CanSave);
            var saved = Editing.Clone();
            Tap("Save");
            // Waits until the client's second team equals the edited copy, which happens once the
            // SETDECKDATA answer is applied.
            RunUntil(() => GameData.Instance.deckData[1].Equals(saved), 20);
            Assert.Contains(LocalizationManager.GetValue("MSG_TEAM_FINISH_SQUAD_EDIT_SAVED"), HostScreen.Print());
            // The server's copy must also hold the new fourth card.
            Assert.Equal(saved.cid4, Seeded.gd.dd[1].cid4);

            OpenCardMenu();     // a restart: a new boot and login to the same server
            // The team is read back from the server after a fresh login, so this proves it was
            // saved server-side.
            Assert.True(GameData.Instance.deckData[1].Equals(saved));
        }

        // A copy of the server's data in which every card costs this much (raw: the screen shows half).
        static string DataWithCost(byte cost) { return DataWith(c => c[6] = cost.ToString()); }

        // A copy of the server's data with each card master row (CardData.csv columns) changed.
        static string DataWith(Action<string[]> change)
        {
            // A GUID with the "N" format gives each test its own folder, so parallel tests do not
            // share files.
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cation-cards-" + Guid.NewGuid().ToString("N"));
            // Copies the whole data tree, subfolders included, keeping relative paths so the
            // server finds master/CardData.csv where it expects.
            foreach (var f in System.IO.Directory.GetFiles(GameServer.Server.DefaultDataDir, "*", System.IO.SearchOption.AllDirectories))
            {
                var to = System.IO.Path.Combine(dir, System.IO.Path.GetRelativePath(GameServer.Server.DefaultDataDir, f));
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(to));
                System.IO.File.Copy(f, to);
            }
            var csv = System.IO.Path.Combine(dir, "master", "CardData.csv");
            System.IO.File.WriteAllLines(csv, System.IO.File.ReadAllLines(csv).Select(l =>
            {
                // Comment and blank lines are kept as they are, matching the lines the server's
                // Rows skips.
                if (l.StartsWith("#") || l.Trim().Length == 0) return l;
                var c = l.Split(',');
                change(c);
                return string.Join(",", c);
            }));
            // The folder is removed by Dispose, since it differs from DefaultDataDir.
            return dir;
        }

        // The team editor opens and a team's card is removed from its slot (the leader button off again) with no script failing.
        [Fact]
        public void RemovingATeamsCardEmptiesItsSlotWithoutErrors()
        {
            // Clears the shared log under its lock first, so any exception found afterwards came
            // from this test.
            lock (UnityEngine.Debug.Messages) UnityEngine.Debug.Messages.Clear();
            OpenTeam2();
            Tap("Deck_1/Card_2");
            Tap("Remove");
            // Slot index 2 is cid3, so the removed card leaves 0 there.
            Assert.Equal(0u, Editing.cid3);
            // With the leader's card gone, the Leader button must be disabled.
            Assert.True(GameObject.Find("Leader").GetComponent<KTUIButton>().disable);
            lock (UnityEngine.Debug.Messages) Assert.DoesNotContain(UnityEngine.Debug.Messages, m => m.StartsWith("Exception"));
        }

        [Fact]
        public void AutoBuildFillsAnEmptyTeamWithinTheRules()
        {
            // Sets column 5 to the row's id modulo 5. For example, id 12 gives 2, so every card
            // has a property from 0 to 4.
            server = new GameServer.Server(DataWith(c => c[5] = (int.Parse(c[0]) % 5).ToString()));    // properties 0-4 (PropType)
            server.Start(0);
            OpenTeam2();
            // OpenTeam2 leaves the editor on team 2, so a second swipe reaches team 3. That team
            // must start empty.
            Assert.True(HostInput.Drag("horizontalScrollSnap", -400, 0));
            HostScreen.RunUntilIdle();
            Assert.Equal(0, Editing.GetCardCount());
            Tap("AutoDistribute");
            var team = Enumerable.Range(0, 5).Select(i => Editing.GetCardUniqueID(i)).Where(u => u != 0).Select(u => GameData.Instance.cardData.GetCardFromUniqueID(u)).ToArray();
            Assert.True(team.Length >= 2);
            // No base id may appear twice in the team.
            Assert.Equal(team.Length, team.Select(c => c.nCardBaseId).Distinct().Count());
            // Raw cost may be at most 20, the server's MaxTeamCost, which is 10 on screen.
            Assert.True(team.Sum(c => c.nCost) <= 20);
            Assert.True(CanSave);
        }

        static int JointSkillEquip(int skill)
        {
            var item = UnityEngine.Object.FindObjectsOfType<JointSkill>().First(j => j.jointSkillData.skillIndex == skill);
            // Takes the number after the first underscore in the joint skill item's name.
            return int.Parse(item.name.Split('_')[1]);
        }

        [Fact]
        public void TheTeamEditorRefusesCostOverTenATwinCardAOneCardTeamAndTheWarTeam()
        {
            // Every card now costs 8 raw, so team 2's three cards total 24 raw (12 shown), over
            // the limit of 20.
            server = new GameServer.Server(DataWithCost(8));      // three cards: cost 12
            server.Start(0);
            // Marks team 1 as the war team before login, so the client loads it that way.
            Seeded.gd.pr.did_w = 1;
            OpenTeam2();
            // The count of three is what makes the cost 12.
            Assert.Equal(3, Editing.GetCardCount());
            Assert.False(CanSave);
            Assert.Contains(LocalizationManager.GetValue("MSG_TEAM_ERROR_COST_OVER"), HostScreen.Print());

            var team = new[] { Editing.cid1, Editing.cid2, Editing.cid3 }.Where(u => u != 0).Select(u => GameData.Instance.cardData.GetCardFromUniqueID(u)).ToArray();
            // A card sharing a base id with a team member, which the editor must not accept.
            var twin = CardList.Instance.cardStillList.Select(c => c.cardData).First(c => !team.Contains(c) && team.Any(t => t.nCardBaseId == c.nCardBaseId));
            int empty = Enumerable.Range(0, 5).First(i => Editing.GetCardUniqueID(i) == 0);
            Tap("Deck_1/Card_" + empty);
            Tap("cardList/" + Cell(twin));
            // The empty slot must stay empty after the twin is offered.
            Assert.Equal(0u, Editing.GetCardUniqueID(empty));

            while (Editing.GetCardCount() > 1)
            {
                // A slot counts as filled while its cell has a card face, so each pass removes the
                // first filled slot until one card is left.
                Tap("Deck_1/Card_" + Enumerable.Range(0, 5).First(i => ManageDeck.Instance().deckList.deckList[1].cardStillList[i].cardFace != null));
                Tap("Remove");
            }
            HostScreen.RunUntilIdle();
            Assert.False(CanSave);
            Assert.Contains(LocalizationManager.GetValue("MSG_TEAM_ERROR_LACK_MEMBER"), HostScreen.Print());

            // A rightward drag returns to team 1.
            Assert.True(HostInput.Drag("horizontalScrollSnap", 400, 0));
            HostScreen.RunUntilIdle();
            Assert.Equal(0, ManageDeck.CURRENT_DECK);
            Assert.False(CanSave);
            Assert.True(ManageDeck.Instance().deckList.deckList[0].blockPanel.activeSelf);     // the war team: no edits
        }

        [Fact]
        public void CollectionListsTheReleasedCatsFiltersThemAndShowsOne()
        {
            Open(GameScene.Collection);
            var a = ConstData.Instance.cardData;
            // Starts at index 1 and stops at the first null entry, then keeps only released cards.
            var released = Enumerable.Range(1, a.Length - 1).Select(i => a[i]).TakeWhile(c => c != null).Where(c => c.nReleaseFlag != 0).ToArray();
            // The collection lists one row per base id, not one per card.
            var cats = released.Select(c => c.nCardBaseId).Distinct().ToArray();
            var list = UnityEngine.Object.FindObjectOfType<IndividualList>();
            Individual[] Listed() { return list.GetComponentInChildren<UnityEngine.UI.ScrollRect>().content.GetComponentsInChildren<Individual>(); }
            Assert.Equal(cats.Length, Listed().Length);
            // The rows whose base has at least one complete released card.
            var complete = Listed().Where(i => released.Any(c => c.nCardBaseId == i.cardBaseData.id && c.IsComplete())).ToArray();
            Assert.NotEmpty(complete);
            Assert.Contains("\"" + complete[0].cardBaseData.GetCatName() + "\"", HostScreen.Print());

            Tap("FilterButton");
            Tap("Filter_1");
            Tap("Yes");
            // After Filter_1 no complete row may be listed, and each one must be inactive.
            Assert.All(Listed(), i => Assert.DoesNotContain(i, complete));
            Assert.All(complete, i => Assert.False(i.gameObject.activeInHierarchy));
            Tap("FilterButton");
            // Filter_0 and Filter_1 are toggled together, after which exactly the complete rows
            // must be listed.
            Tap("Filter_0");
            Tap("Filter_1");
            Tap("Yes");
            Assert.Equal(complete.OrderBy(i => i.name), Listed().OrderBy(i => i.name));

            var shown = Listed().OrderBy(i => i.cardBaseData.id).Last();     // the rows share one name: a tap takes the last made
            Tap(shown.name);
            // The detail's first text must be the cat's name.
            Assert.Equal(shown.cardBaseData.GetCatName(), UnityEngine.Object.FindObjectOfType<IndividualDetail>().GetComponentsInChildren<TMPro.TextMeshProUGUI>().First().text);
            Tap("Card_" + released.First(c => c.nCardBaseId == shown.cardBaseData.id).id);     // its card's detail, closed by its own Back
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<CardDetail>());
            Tap("Back");
            Assert.Null(UnityEngine.Object.FindObjectOfType<CardDetail>());
            Assert.True(SceneIs(GameScene.Collection));
        }

        // A daimyo stage's prep screen previews the player's team (header, faces with health, formation, joint skill) and
        // the enemy's NPC team; a swipe or an arrow shows the next team, and an empty team cannot start.
        [Fact]
        public void ThePrepScreenPreviewsBothTeamsAndASwipeShowsTheNext()
        {
            Open(GameScene.EventMain);
            // Opens the daimyo event from its banner, then the N1 area.
            Tap("eventBannerCanvasDaimyo", GameScene.DaimyoMain);
            Tap("N1");
            var s = Tap("Item_0", GameScene.DaimyoPrep);                      // a battle stage (not a dungeon)
            // The print must hold each of these texts for the first team and the enemy team.
            foreach (var t in new[] { "第1部隊", "/900", "/600", "鶴翼", "合体・猫嵐", "山賊", "/650" }) Assert.Contains("\"" + t + "\"", s);
            var prep = UnityEngine.Object.FindObjectOfType<CationDaimyoPrepController>();
            // The first team can start.
            Assert.False(prep.startButton.disable);
            // A long drag on the player's team pages to the second team, which must then replace
            // the first in the print.
            Assert.True(HostInput.Drag("playerDeck", -2000, 0));
            HostScreen.RunUntilIdle();
            s = HostScreen.Print();
            Assert.Contains("\"第2部隊\"", s);
            Assert.Contains("\"合体・猫城\"", s);
            Assert.DoesNotContain("\"第1部隊\"", s);
            Tap("nextDeck");                                                   // the arrows page too
            // The page after team 2 must block the start.
            Assert.True(prep.startButton.disable);
            Assert.Contains("\"第2部隊\"", Tap("prevDeck"));
        }

        // In the war's battle preparation, an opponent's Detail opens the enemy team window: its faces with health and
        // its formation; Close shuts it.
        [Fact]
        public void AWarOpponentsDetailShowsTheEnemyTeam()
        {
            // Built before Open so that WarStart can be set first.
            server = global::Game.Tests.Seeded.NewServer();
            server.WarStart = DateTime.Now.AddHours(-1);    // not in the 23:00 rest hour
            Open(GameScene.CationHome);
            while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();
            Tap("eventBannerCanvasKassen", GameScene.WarMain);
            // Waits until no flash animation is playing before tapping the war map.
            RunUntil(() => UnityEngine.Object.FindObjectsOfType<FlashPlayingController>().Length == 0);
            Tap("Daimyo_2/Join");
            Tap("Decide");
            Tap("Lane_2/Gauge");
            Tap("Decide", GameScene.WarPrep);
            var s = Tap("opponent_0/Detail");
            s = s.Substring(s.IndexOf("(DeckDetailController)"));                // the window's part of the screen
            var detail = UnityEngine.Object.FindObjectOfType<DeckDetailController>();
            // The first opponent's team as loaded in the client's work data, used as the expected
            // content.
            var enemy = GameWorkData.Instance.warOpponentList[0].deck;
            Assert.Contains("\"敵部隊情報\"", s);
            // The formation name is the localized text whose key ends in the team's formation id.
            Assert.Contains("\"" + LocalizationManager.GetValue("MSG_TEAM_FORMATION_" + enemy.fid) + "\"", s);
            // Each real enemy card must show its max health after a slash.
            Assert.All(enemy.cards.Where(c => c != null && c.id > 0), c => Assert.Contains("\"/" + c.nMaxHp + "\"", s));
            Tap("Close");
            // Uses == rather than Assert.Null, because Unity's Object equality treats a destroyed
            // object as null.
            Assert.True(detail == null);
        }

        // The server's rules, through the protocol the game sends (a session of the seeded player).
        string Ask(E_PROTOCOL protocol, object send)
        {
            var json = JsonConvert.SerializeObject(send);
            var o = Newtonsoft.Json.Linq.JObject.Parse(json);
            // Each request gets a new session for the seeded player, added to the serialized JSON.
            o["sessionID"] = server.NewSession(Seeded);
            // Answer is called directly, so the server need not be started.
            return server.Answer(protocol, o.ToString());
        }

        /// <summary>
        /// An errorCode of 0 means the server accepted the request.
        /// </summary>
        static int Error(string answer) { return (int)Newtonsoft.Json.Linq.JObject.Parse(answer)["errorCode"]; }

        [Fact]
        public void TheServerRefusesToDismissLockedTeamedOrHelperCards()
        {
            // Built on the default data and never started; all requests go through Ask.
            server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            var p = Seeded;
            // Cards free of lock, team and helper. At least two are needed below.
            var free = p.gd.cd.Where(c => !c.is_protect && !InTeam(c.uid) && c.uid != p.gd.slf.hid).ToArray();
            Ask(E_PROTOCOL.E_PROTOCOL_SET_CARD_PROTECT, new { uid = free[0].uid, protect = true });
            uint teamed = p.gd.dd[0].cid1;
            foreach (var uid in new[] { free[0].uid, teamed, p.gd.slf.hid })
                Assert.Equal((int)E_ERROR.INVALID_DATA, Error(Ask(E_PROTOCOL.E_PROTOCOL_DELETE, new { uid = new[] { uid, free[1].uid } })));
            // The card array must still hold no nulls after the refusals.
            Assert.Equal(p.gd.cd.Length, p.gd.cd.Count(c => c != null));
            Assert.Contains(p.gd.cd, c => c.uid == free[1].uid);

            Ask(E_PROTOCOL.E_PROTOCOL_SET_CARD_PROTECT, new { uid = free[0].uid, protect = false });
            // Once unlocked, the same card is accepted and removed from the server's list.
            Assert.Equal(0, Error(Ask(E_PROTOCOL.E_PROTOCOL_DELETE, new { uid = new[] { free[0].uid } })));
            Assert.DoesNotContain(p.gd.cd, c => c.uid == free[0].uid);
        }

        [Fact]
        public void TheServerSavesOnlyATeamOfTwoToFiveDistinctCardsWithinCostTen()
        {
            server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            var p = Seeded;
            // Rows caches one dictionary per record type, so cost changes made to it below are
            // seen by the server's own team checks.
            var master = server.Rows<ConstCardData>("CardData");
            var cards = p.gd.cd.Where(c => c != null).ToArray();
            byte Cost(CardData.NetworkData c) { return master[c.id].nCost; }
            int Base(CardData.NetworkData c) { return master[c.id].nCardBaseId; }
            object Team(params CardData.NetworkData[] t)
            {
                var dd = new DeckData.NetworkData { ldr = 1 };
                // Fills cid1, cid2 and so on by reflection, in order, so the first card is in slot
                // 1 and ldr 1 points at it.
                for (int i = 0; i < t.Length; i++) typeof(DeckData.NetworkData).GetField("cid" + (i + 1)).SetValue(dd, t[i].uid);
                // did 3 makes the server store the team at index 2 of its teams.
                return new { did = 3, dd };
            }
            // Takes one cheapest card per base, ordered by cost. This gives distinct-base cards,
            // with the cheapest first.
            var distinct = cards.GroupBy(Base).Select(g => g.OrderBy(Cost).First()).OrderBy(Cost).ToArray();
            var twin = cards.GroupBy(Base).First(g => g.Count() > 1).ToArray();
            int bad = (int)E_ERROR.INVALID_DATA;
            // A one-card team is refused because at least two cards are required.
            Assert.Equal(bad, Error(Ask(E_PROTOCOL.E_PROTOCOL_SETDECKDATA, Team(distinct[0]))));
            // Two cards of one base are refused.
            Assert.Equal(bad, Error(Ask(E_PROTOCOL.E_PROTOCOL_SETDECKDATA, Team(twin[0], twin[1]))));
            var over = distinct.Skip(2).Take(3).ToArray();
            // Three cards at raw 8 total 24, over the limit of 20.
            foreach (var c in over) master[c.id].nCost = 8;     // three cost-4 cards (12 shown)
            Assert.Equal(bad, Error(Ask(E_PROTOCOL.E_PROTOCOL_SETDECKDATA, Team(over))));
            // A refused team must not be written, so team 3's first slot must still be 0.
            Assert.Equal(0u, p.gd.dd[2].cid1);

            // The two cheapest distinct cards form a valid team.
            Assert.Equal(0, Error(Ask(E_PROTOCOL.E_PROTOCOL_SETDECKDATA, Team(distinct[0], distinct[1]))));
            Assert.Equal(distinct[1].uid, p.gd.dd[2].cid2);
            // Saving sets the status of cards in a team to 1.
            Assert.Equal(1, p.gd.cd.First(c => c.uid == distinct[1].uid).st);

            var team2 = p.gd.dd[1];                             // the leader is a slot: slot 1 of cards 4, 3, 2
            // Resending the unchanged second team is accepted.
            Assert.Equal(0, Error(Ask(E_PROTOCOL.E_PROTOCOL_SETDECKDATA, new { did = 2, dd = team2 })));
            team2.ldr = 4;
            // With ldr 4 the fourth slot must hold a card. Team 2's fourth slot is 0 here, so the
            // request is refused.
            Assert.Equal(bad, Error(Ask(E_PROTOCOL.E_PROTOCOL_SETDECKDATA, new { did = 2, dd = team2 })));
        }
    }
}
