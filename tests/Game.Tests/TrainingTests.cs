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
    // Training, stat points, skill level-up and transfer, learning skills and recruiting, as the seeded player,
    // and the server's training rules.
    public class TrainingTests : IDisposable
    {
        GameServer.Server server;

        public void Dispose()
        {
            // A server that was only constructed for the protocol tests has no port and is not
            // stopped.
            if (server?.Port > 0) server.Stop();
        }



        /// <summary>
        /// By ref, so Seeded.Open can use or set this test's server.
        /// </summary>
        void Open(GameScene first) { global::Game.Tests.Seeded.Open(ref server, first); }

        static string Cell(CardData c) { return CardList.Instance.cardStillList.First(s => s.cardData == c).name; }
        /// <summary>
        /// Looked up on every use, so asserts see the server's state after each answer.
        /// </summary>
        GameServer.Player Seeded { get { return server.FindPlayer(100001); } }
        /// <summary>
        /// Looks through all five card places of every deck.
        /// </summary>
        bool InTeam(uint uid) { return Seeded.gd.dd.Any(d => new[] { d.cid1, d.cid2, d.cid3, d.cid4, d.cid5 }.Contains(uid)); }

        [Fact]
        public void TrainingACardWithTwoMaterialsGivesTheServersExpAndLevelTakesTheZeniAndRemovesThem()
        {
            server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            server.Start(0);
            var master = server.Rows<ConstCardData>("CardData");
            // Every card is put one exp below its next level (tl_lim + 1), so any material brings
            // a level up; the predicted > level check below relies on this.
            foreach (var c in Seeded.gd.cd) c.exp = server.ExpToLevel(master[c.id].nRank, c.tl_lim + 1) - 1;     // one exp short of the next level
            Open(GameScene.CardMenu);
            Tap("Button_Training", GameScene.TrainingSelectTargetCard);
            var target = CardList.Instance.cardStillList.Select(c => c.cardData).First(c => c.uniqueID != GameData.Instance.playerData.uHelperId && !c.isProtect);
            Tap(Cell(target), GameScene.TrainingMain);
            Tap("card_0", GameScene.TrainingSelectMaterialCard);
            var two = FreeCards(target, 2, InTeam);
            foreach (var c in two) Tap(Cell(c));
            Tap("Confirm", GameScene.TrainingMain);
            int zeni = GameData.Instance.playerData.nZeni, exp = target.nExp, level = target.nTrainLevelLimit;
            var materials = two.Select(c => new TrainingMaterial(c)).ToList();
            // Cost and gain come from the client's own tables, so the asserts below check that the
            // server agrees with them.
            int cost = ConstTrainingCostData.GetCardDataLevelUpCost(materials), gain = ConstTrainingExpAddData.GetTotalExpAdd(target, materials);
            // The expected limit is the current one plus the level-ups that the current exp plus
            // the gain reaches.
            int predicted = level + target.checkLevelUpCount(target.getCurrentLevelExp() + gain);
            // Shown with a thousands separator, e.g. 1200 as "1,200".
            Assert.Equal(cost.ToString("#,##0"), UnityEngine.Object.FindObjectOfType<TrainingMain>().proceedCostText.text);
            Tap("Proceed");
            Tap("Decide");
            // Up to 30 rounds, to cover the answer and the level-up animation.
            RunUntil(() => GameObject.Find("LevelUpDecide") != null, 30);

            var card = GameData.Instance.cardData.GetCardFromUniqueID(target.uniqueID);
            Assert.Equal(zeni - cost, GameData.Instance.playerData.nZeni);
            Assert.Equal(zeni - cost, Seeded.gd.slf.zn);
            Assert.Equal(exp + gain, card.nExp);
            Assert.True(predicted > level);
            Assert.Equal(predicted, card.nTrainLevelLimit);
            Assert.Equal(card.nTrainLevelLimit, Seeded.gd.cd.First(c => c.uid == target.uniqueID).tl_lim);
            foreach (var c in two) Assert.DoesNotContain(Seeded.gd.cd, x => x.uid == c.uniqueID);
            Assert.Contains("\"" + card.nTrainLevelLimit + "/100\"", HostScreen.Print());
        }

        [Fact]
        public void StatPointsPutIntoTwoStatsAreSavedAndTheDetailShowsTheNewStats()
        {
            Open(GameScene.CardMenu);
            Tap("Button_ManageCard", GameScene.ManageCard);
            // At least two unspent points, and stats 1 and 2 below 20, the server's top per stat.
            var card = CardList.Instance.cardStillList.Select(c => c.cardData).First(c => c.nTrainLevelLimit - c.nTotalTrainLevel >= 2 && c.nTrainLevel[1] < 20 && c.nTrainLevel[2] < 20);
            Tap(Cell(card));
            Tap("TotalLevel", GameScene.LevelUp);
            var before = card.nTrainLevel.ToArray();
            Tap("Prop_1/BtnUp");
            Tap("Prop_2/BtnUp");
            Tap("Decide");
            Tap("TrainingLevelUpYesNo(Clone)/Decide");
            var saved = Seeded.gd.cd.First(c => c.uid == card.uniqueID);
            // A change in stat 1 is the first sign that the server saved.
            RunUntil(() => saved.t_lv[1] != before[1], 20);
            // Stats 1 and 2 each one up; the rest are unchanged.
            Assert.Equal(new[] { before[0], (short)(before[1] + 1), (short)(before[2] + 1), before[3], before[4] }, saved.t_lv);
            card = GameData.Instance.cardData.GetCardFromUniqueID(card.uniqueID);
            Assert.Equal(saved.t_lv, card.nTrainLevel);
            Assert.Equal(saved.param, card.nParameters);
        }

        // Recruiting from Home's ring menu: a chosen offer's + stops at the count that may still be employed; Employ asks,
        // and yes adds that many of its card to the list and takes their property points.
        [Fact]
        public void RecruitingACardWithPropertyPointsAddsItToTheCardList()
        {
            server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            server.Start(0);
            var slf = Seeded.gd.slf;
            // 1000 of every point kind, so the price never limits the count.
            slf.pf = slf.pe = slf.pwi = slf.pwa = slf.ps = 1000;
            int owned = Seeded.gd.cd.Length;
            Open(GameScene.CationHome);
            while (HostInput.Tap("Click") || HostInput.Tap("Cancel")) HostScreen.RunUntilIdle();
            Tap("Base_Open");
            Tap("Button_Shop", GameScene.Employment);
            Assert.Contains("\"" + owned + "/200\"", HostScreen.Print());
            Assert.Contains("\"" + (ConstData.Instance.cardData[2].nCost / 2.0f).ToString("N1") + "\"", Tap("Offer_2/CardFace"));     // ミケ's detail
            Tap("Back");
            // One tap more than EmployablePerCard, to check that the count stops there, as the
            // prompt shows.
            for (int i = 0; i < GameServer.Server.EmployablePerCard + 1; i++) Tap("Offer_2/Add");     // ミケ's row
            Tap("Offer_2/Employ");
            Assert.Contains("を雇いますか？（" + GameServer.Server.EmployablePerCard + "）", HostScreen.Print());
            Tap("Yes");
            var added = Seeded.gd.cd.Skip(owned).ToArray();
            Assert.Equal(GameServer.Server.EmployablePerCard, added.Length);
            var card = ConstData.Instance.cardData[2];
            Assert.All(added, c => Assert.Equal(card.id, c.id));
            // The price is count × EmployPricePerRank × rank, taken from the points of the card's
            // own property.
            Assert.Equal(1000 - added.Length * GameServer.Server.EmployPricePerRank * card.nRank, GameData.Instance.playerData.GetProperty((int)card.nProperty));
            Assert.Contains("\"" + (owned + added.Length) + "/200\"", HostScreen.Print());
        }

        // A skill level-up with a trainer card holding the same skill: the server's rate shows, Proceed with zeni asks, and
        // the skill goes one level up or the failure shows, as the server drew; the trainer and the zeni are spent either way;
        // Back starts the screen afresh; no script fails on the way.
        [Fact]
        public void SkillLevelUpWithATrainerRaisesTheSkillOrReportsTheFailure()
        {
            // Cleared first so the check at the end sees only this test's messages; every use of
            // the list takes the same lock.
            lock (UnityEngine.Debug.Messages) UnityEngine.Debug.Messages.Clear();
            Open(GameScene.CardMenu);
            Tap("Button_SkillUp", GameScene.SkillUpMain);
            Tap("SelectCardBase", GameScene.TrainingSelectTargetCard);
            Tap(CellOf(1), GameScene.SkillUpMain);                  // 火炎斬 Lv1
            Tap("SelectTrainer", GameScene.TrainingSelectMaterialCard);
            Tap(CellOf(7), GameScene.SkillUpMain);                  // the trainer: 火炎斬 too
            var main = UnityEngine.Object.FindObjectOfType<SkillUpMain>();
            RunUntil(() => main.probValueZeni.text.Length > 0, 10);
            // 5000 out of 10000 shows as "50.00 %".
            Assert.Equal("50.00 %", main.probValueZeni.text);       // skill_lv_1: 5000 / 10000
            int zeni = Seeded.gd.slf.zn, cost = ConstTrainingCostData.GetCardDataSkillLevelUpCost(main.trainerCardData);
            Tap("ProceedZeni");
            Tap("Decide");
            RunUntil(() => main.resultText.text.Length > 0, 20);
            var card = Seeded.gd.cd.First(c => c.uid == 1);
            // Either outcome passes because the server draws it; the text only has to match what
            // it saved in slot 0.
            Assert.Contains(card.sk[0] == 2 ? "タマの火炎斬が上がった！" : "タマの火炎斬は上がりませんでした", main.resultText.text);
            Assert.Contains(card.sk[0], new[] { 1, 2 });
            Assert.Equal(card.sk[0], GameData.Instance.cardData.GetCardFromUniqueID(1).nSkillIndex[0]);
            Assert.DoesNotContain(Seeded.gd.cd, c => c.uid == 7);
            Assert.Equal(zeni - cost, Seeded.gd.slf.zn);
            Tap("Back");
            // main turns null once Unity destroys the old SkillUpMain, so this waits for a fresh
            // screen, not for the same one still showing.
            RunUntil(() => main == null && SceneIs(GameScene.SkillUpMain), 20);
            Assert.True(main == null && SceneIs(GameScene.SkillUpMain));     // Back after the result reloads the screen
            lock (UnityEngine.Debug.Messages) Assert.DoesNotContain(UnityEngine.Debug.Messages, m => m.StartsWith("Exception"));     // the trainer rows, the card's push
        }

        // A skill transfer copies the trainer's skill into the target's first empty slot (or reports the failure, as the
        // server drew); the trainer and the zeni are spent.
        [Fact]
        public void SkillTransferCopiesASkillIntoAnEmptySlot()
        {
            Open(GameScene.CardMenu);
            Tap("Button_SkillTransfer", GameScene.SkillTransferMain);
            Tap("SelectCardBase", GameScene.TrainingSelectTargetCard);
            Tap(CellOf(7), GameScene.SkillTransferMain);            // 火炎斬, two empty slots
            Tap("SelectTrainer", GameScene.TrainingSelectMaterialCard);
            Tap(CellOf(9), GameScene.SkillTransferMain);            // 岩壁 Lv1 (skill 4): any property, spear
            var main = UnityEngine.Object.FindObjectOfType<SkillTransferMain>();
            RunUntil(() => main.probValueZeni.text.Length > 0, 10);
            Assert.Equal("80.00 %", main.probValueZeni.text);       // prop_same: the skill's property is the target's
            int zeni = Seeded.gd.slf.zn, cost = ConstTrainingCostData.GetCardDataSkillTransferCost(main.trainerCardData);
            Tap("ProceedZeni");
            Tap("Decide");
            RunUntil(() => main.resultText.text.Length > 0, 20);
            var card = Seeded.gd.cd.First(c => c.uid == 7);
            // 0 means slot 1, the first empty one, stayed empty after a failure; 4 means 岩壁 went
            // into it.
            Assert.Contains(card.sk[1], new[] { 0, 4 });
            Assert.Contains(card.sk[1] == 4 ? "岩壁" : "失敗", main.resultText.text);
            Assert.Equal(card.sk[1], GameData.Instance.cardData.GetCardFromUniqueID(7).nSkillIndex[1]);
            Assert.DoesNotContain(Seeded.gd.cd, c => c.uid == 9);
            Assert.Equal(zeni - cost, Seeded.gd.slf.zn);
        }

        // In a card's skill order popup, dragging the first skill below the second and closing saves the new order.
        [Fact]
        public void DraggingASkillBelowTheNextSavesTheNewOrder()
        {
            Open(GameScene.CardMenu);
            Tap("Button_ManageCard", GameScene.ManageCard);
            Tap(CellOf(1));                                          // 火炎斬, 疾風
            Tap("SkillDetail");
            Assert.True(HostInput.Drag("Skill_0", 0, -120));
            Tap("Close");
            // 7 in slot 0 is the first sign that the server saved the new order.
            RunUntil(() => Seeded.gd.cd.First(c => c.uid == 1).sk[0] == 7, 10);
            // 1 and 7 swapped places; slot 2 stays empty.
            Assert.Equal(new[] { 7, 1, 0 }, Seeded.gd.cd.First(c => c.uid == 1).sk);
            Assert.Equal(new[] { 7, 1, 0 }, GameData.Instance.cardData.GetCardFromUniqueID(1).nSkillIndex.Take(3));
        }

        // The training result scene (only the debug start opens it, as ChangeScene here) after a training that raised card 2's
        // level (main property earth at 2, the rest 0): Next shows the stat rows, whose rules are stricter than the level-up
        // screen's: no stat passes the main one, and the main one may not drop to another's level. Decide saves them; earth at 14
        // unlocks 岩壁 Lv2, offered after the result: Choose opens the learn window, where it replaces Lv1 in its slot.
        [Fact]
        public void TheTrainingResultKeepsTheMainStatOnTopSavesThePointsAndOffersTheNewSkill()
        {
            server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            server.Start(0);
            var two = Seeded.gd.cd.First(c => c.uid == 2);                          // skills 岩壁 Lv1, 天眼 Lv1
            two.exp = server.ExpToLevel(server.Rows<ConstCardData>("CardData")[2].nRank, two.tl_lim + 1) - 1;
            Open(GameScene.CardMenu);
            Tap("Button_Training", GameScene.TrainingSelectTargetCard);
            var target = CardList.Instance.cardStillList.Select(c => c.cardData).First(c => c.uniqueID == 2);
            Tap(Cell(target), GameScene.TrainingMain);
            Tap("card_0", GameScene.TrainingSelectMaterialCard);
            foreach (var c in FreeCards(target, 2, InTeam)) Tap(Cell(c));
            Tap("Confirm", GameScene.TrainingMain);
            Tap("Proceed");
            Tap("Decide");
            RunUntil(() => GameObject.Find("LevelUpDecide") != null, 30);
            CationGameController.Instance.ChangeScene(GameScene.TrainingResult);
            RunUntil(() => SceneIs(GameScene.TrainingResult));
            Tap("Next");
            // Rows are renamed by parameter index so taps can name a stat: Stat_0 is fire and
            // Stat_1 is earth.
            foreach (var r in UnityEngine.Object.FindObjectsOfType<TrainingLevelUpParamController>()) r.name = "Stat_" + (int)r.getParameter();
            Tap("Stat_1/Up");                                                   // earth 3
            // Fire stops at 3, earth's level, since no stat may pass the main one.
            for (int i = 0; i < 4; i++) Tap("Stat_0/Up");                       // fire 3: the fourth is refused
            Tap("Stat_1/Down");                                                 // refused: earth would fall to fire's level
            // 3 + 11 = 14, the earth level that unlocks 岩壁 Lv2.
            for (int i = 0; i < 11; i++) Tap("Stat_1/Up");                      // earth 14
            Tap("Decide");
            Tap("TrainingLevelUpYesNo(Clone)/Decide");
            RunUntil(() => two.t_lv[0] != 0, 20);
            Assert.Equal(new short[] { 3, 14, 0, 0, 0 }, two.t_lv);
            Assert.Equal(two.t_lv, GameData.Instance.cardData.GetCardFromUniqueID(2).nTrainLevel);
            Assert.Contains(5, two.l_sk);
            Tap("Close");
            Tap("Choose");
            Tap("LearnSkill_5");
            Tap("Slot_0/masterSkillDetailMini(Clone)");
            Tap("Decide");
            Tap("Choose");
            Tap("Close", GameScene.TrainingMain);
            // Lv2 (5) took Lv1's place in slot 0; 13 is unchanged.
            Assert.Equal(new[] { 5, 13, 0 }, two.sk);
        }

        // From the card's detail, LearnSkill lists the learned skills not in a slot; tapping one and then a slot puts it there
        // (over 火炎斬 here), and the slot's revert button takes it back; dragging it onto an empty slot puts it there. Decide
        // (off while no slot changed) and Choose save it, and the learned popup names it.
        [Fact]
        public void ANewSkillPutIntoASlotIsLearned()
        {
            Open(GameScene.CardMenu);
            Tap("Button_ManageCard", GameScene.ManageCard);
            Tap(CellOf(7));                                          // 火炎斬 in slot 0; 水鏡 learned
            Tap("LearnSkill");
            var window = UnityEngine.Object.FindObjectOfType<ManageSkillConfirmController>();
            // Off until a slot changes.
            Assert.True(window.chooseButton.disable);
            Tap("LearnSkill_10");
            Assert.Contains("水鏡", Tap("Slot_0/masterSkillDetailMini(Clone)"));
            Assert.False(window.chooseButton.disable);
            Tap("BtnReturnSkill_0");
            Assert.True(window.chooseButton.disable);
            Assert.True(HostInput.Drag("LearnSkill_10", -5, -1));    // the list sits 5 to the right of slot 0, the slots 1 apart
            HostScreen.RunUntilIdle();
            Tap("Decide");
            Assert.Contains("新しい技能を覚えました", Tap("Choose"));
            Tap("Close", GameScene.ManageCard);
            // Slot 1 took 10; slot 0 still holds 1 after the revert.
            Assert.Equal(new[] { 1, 10, 0 }, Seeded.gd.cd.First(c => c.uid == 7).sk);
            Assert.Equal(new[] { 1, 10, 0 }, GameData.Instance.cardData.GetCardFromUniqueID(7).nSkillIndex.Take(3));
        }

        static string CellOf(uint uid) { return CardList.Instance.cardStillList.First(s => s.cardData.uniqueID == uid).name; }

        // Material cards: the first n free cards other than the target.
        static CardData[] FreeCards(CardData target, int n, Func<uint, bool> inTeam)
        {
            // Leaves out the target and the protected, acting, teamed and helper cards, which the
            // server refuses as materials. Take(n) returns fewer if too few are left.
            return CardList.Instance.cardStillList.Select(c => c.cardData).Where(c => c != target && !c.isProtect && !c.isActionFlag && !inTeam(c.uniqueID)
                && c.uniqueID != GameData.Instance.playerData.uHelperId).Take(n).ToArray();
        }

        [Fact]
        public void TrainingWithTooLittleZeniShowsInsufficientZeniAndProceedStaysOff()
        {
            server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            server.Start(0);
            // 1 zeni is below the cost of the single material chosen below.
            Seeded.gd.slf.zn = 1;
            Open(GameScene.CardMenu);
            Tap("Button_Training", GameScene.TrainingSelectTargetCard);
            var target = CardList.Instance.cardStillList.Select(c => c.cardData).First(c => c.uniqueID != GameData.Instance.playerData.uHelperId && !c.isProtect);
            Tap(Cell(target), GameScene.TrainingMain);
            var main = UnityEngine.Object.FindObjectOfType<TrainingMain>();
            // No material has been chosen yet, so there is no cost and no warning.
            Assert.False(main.insufficientZeni.activeSelf);
            Tap("card_0", GameScene.TrainingSelectMaterialCard);
            Tap(Cell(FreeCards(target, 1, InTeam)[0]));
            Tap("Confirm", GameScene.TrainingMain);
            main = UnityEngine.Object.FindObjectOfType<TrainingMain>();
            Assert.True(main.insufficientZeni.activeSelf);
            Assert.True(main.proceedButton.disable);
        }

        // The server's rules, through the protocol the game sends (a session of the seeded player).
        string Answer(E_PROTOCOL protocol, object send)
        {
            // Goes through a JObject so the session id can be added to any message.
            var o = Newtonsoft.Json.Linq.JObject.Parse(JsonConvert.SerializeObject(send));
            // Every call opens a new session for the seeded player.
            o["sessionID"] = server.NewSession(Seeded);
            return server.Answer(protocol, o.ToString());
        }

        int Ask(E_PROTOCOL protocol, object send) { return (int)Newtonsoft.Json.Linq.JObject.Parse(Answer(protocol, send))["errorCode"]; }

        [Fact]
        public void TheServerRefusesStatLevelsPastTwentyBelowTheCurrentOrOverTheCardsLevel()
        {
            server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            // The server is never started: Answer is called on it directly. Stat 0 must be above 0
            // so that lowering it can be tried.
            var c = Seeded.gd.cd.First(x => x.tl_lim - x.t_lv.Sum(l => l) >= 2 && x.t_lv[0] > 0);
            var t = c.t_lv.ToArray();
            // Each call copies t, so every request changes a single stat.
            short[] With(int i, int v) { var l = t.ToArray(); l[i] = (short)v; return l; }
            int bad = (int)E_ERROR.INVALID_DATA;
            Assert.Equal(bad, Ask(E_PROTOCOL.E_PROTOCOL_LEVELUP, new { target = c.uid, lvCnt = With(1, 21) }));
            // A stat may not be lowered.
            Assert.Equal(bad, Ask(E_PROTOCOL.E_PROTOCOL_LEVELUP, new { target = c.uid, lvCnt = With(0, t[0] - 1) }));
            // One past the unspent points, e.g. tl_lim 10, a sum of 6 and t[1] 2 asks for 7; the
            // accepted request below asks for 6.
            Assert.Equal(bad, Ask(E_PROTOCOL.E_PROTOCOL_LEVELUP, new { target = c.uid, lvCnt = With(1, t[1] + c.tl_lim - t.Sum(l => l) + 1) }));
            // Refused requests leave the levels as they were.
            Assert.Equal(t, c.t_lv);
            Assert.Equal(0, Ask(E_PROTOCOL.E_PROTOCOL_LEVELUP, new { target = c.uid, lvCnt = With(1, t[1] + c.tl_lim - t.Sum(l => l)) }));
            // After the accepted request every point is spent.
            Assert.Equal(c.tl_lim, c.t_lv.Sum(l => l));
        }

        [Fact]
        public void TheServerRefusesTrainingWithALockedTeamedOrHelperCardOrTooLittleZeni()
        {
            server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            var p = Seeded;
            var target = p.gd.cd.First(c => c.tl_lim < 100);
            var free = p.gd.cd.Where(c => c != target && !c.is_protect && !c.is_act && !InTeam(c.uid) && c.uid != p.gd.slf.hid).ToArray();
            // Protected here so that the first request is refused for a protected material.
            free[0].is_protect = true;
            int bad = (int)E_ERROR.INVALID_DATA;
            // Each request pairs one refused card (protected, the first deck's first card, the
            // helper, the target itself) with a free one, and the whole request fails.
            foreach (var uid in new[] { free[0].uid, p.gd.dd[0].cid1, p.gd.slf.hid, target.uid })
                Assert.Equal(bad, Ask(E_PROTOCOL.E_PROTOCOL_CATION_TRAINING, new { target = target.uid, materials = new[] { uid, free[1].uid }, trainers = new int[0] }));
            int zeni = p.gd.slf.zn;
            p.gd.slf.zn = 0;
            Assert.Equal(bad, Ask(E_PROTOCOL.E_PROTOCOL_CATION_TRAINING, new { target = target.uid, materials = new[] { free[1].uid }, trainers = new int[0] }));
            // Refused for zeni, so the material is still held.
            Assert.Contains(p.gd.cd, c => c.uid == free[1].uid);
            p.gd.slf.zn = zeni;
            Assert.Equal(0, Ask(E_PROTOCOL.E_PROTOCOL_CATION_TRAINING, new { target = target.uid, materials = new[] { free[1].uid }, trainers = new int[0] }));
            // Once accepted, the material is used up.
            Assert.DoesNotContain(p.gd.cd, c => c.uid == free[1].uid);
        }

        // A skill level-up needs a trainer holding a skill of the same base and a skill below its top level.
        [Fact]
        public void TheServerRefusesASkillLevelUpWithoutATrainerOfTheSameSkill()
        {
            server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            int bad = (int)E_ERROR.INVALID_DATA;
            // mt 7 holds 火炎斬 like tg 1's slot 0, so the request is accepted.
            Assert.Equal(0, Ask(E_PROTOCOL.E_PROTOCOL_GET_LV5REFINEPROB, new { tg = 1, mt = 7, sk = 1, sc = new uint[0], rt = new int[0] }));
            Assert.Equal(bad, Ask(E_PROTOCOL.E_PROTOCOL_GET_LV5REFINEPROB, new { tg = 1, mt = 10, sk = 1, sc = new uint[0], rt = new int[0] }));   // 10: 猫槍 only
            Seeded.gd.cd.First(c => c.uid == 1).sk[0] = 3;                                                                                       // 火炎斬 at its top level
            Assert.Equal(bad, Ask(E_PROTOCOL.E_PROTOCOL_GET_LV5REFINEPROB, new { tg = 1, mt = 7, sk = 3, sc = new uint[0], rt = new int[0] }));
        }

        // A skill moves only to a card whose property, military type and job its base allows.
        [Fact]
        public void TheServerRefusesATransferTheSkillsConditionsForbid()
        {
            server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            int bad = (int)E_ERROR.INVALID_DATA;
            object Send(uint mt, int sk) => new { tg = 9, mt, sk, sc = new uint[0], rt = new int[0] };   // 9: earth, spear, job 1
            Assert.Equal(0, Ask(E_PROTOCOL.E_PROTOCOL_GETREFINEPROB, Send(6, 16)));      // 猫槍: any property, spear, any job
            Assert.Equal(bad, Ask(E_PROTOCOL.E_PROTOCOL_GETREFINEPROB, Send(6, 1)));     // 火炎斬: fire only
            Assert.Equal(bad, Ask(E_PROTOCOL.E_PROTOCOL_GETREFINEPROB, Send(4, 10)));    // 水鏡: job 2 only
        }

        // A slot takes only a skill the card has learned and holds in no other slot; a new order holds the same skills.
        [Fact]
        public void TheServerLearnsOnlyLearnedSkillsAndReordersOnlyTheSameSkills()
        {
            server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            int bad = (int)E_ERROR.INVALID_DATA;
            var card = Seeded.gd.cd.First(c => c.uid == 7);                                                    // slots 1, 0, 0; learned 1, 10
            Assert.Equal(bad, Ask(E_PROTOCOL.E_PROTOCOL_LEARNSKILL, new { target = 7, n_sk = new[] { 0, 4, 0 }, o_sk = new[] { 1, 0, 0 } }));
            // 1 already sits in slot 0, so it may not go into slot 1 too.
            Assert.Equal(bad, Ask(E_PROTOCOL.E_PROTOCOL_LEARNSKILL, new { target = 7, n_sk = new[] { 0, 1, 0 }, o_sk = new[] { 1, 0, 0 } }));
            card.l_sk[2] = 2;                                                                                  // 火炎斬 Lv2: the base of slot 0's
            // Now learned, but its base is that of slot 0's skill, so it is still refused.
            Assert.Equal(bad, Ask(E_PROTOCOL.E_PROTOCOL_LEARNSKILL, new { target = 7, n_sk = new[] { 0, 2, 0 }, o_sk = new[] { 1, 0, 0 } }));
            Assert.Equal(0, Ask(E_PROTOCOL.E_PROTOCOL_LEARNSKILL, new { target = 7, n_sk = new[] { 0, 10, 0 }, o_sk = new[] { 1, 0, 0 } }));
            Assert.Equal(new[] { 1, 10, 0 }, card.sk);
            // 13 is not among the card's current skills, so this is no reordering.
            Assert.Equal(bad, Ask(E_PROTOCOL.E_PROTOCOL_DO_SKILL_SWAP, new { uid = 7, sk = new[] { 10, 13, 0 } }));
            // The same three values in another order are accepted.
            Assert.Equal(0, Ask(E_PROTOCOL.E_PROTOCOL_DO_SKILL_SWAP, new { uid = 7, sk = new[] { 0, 1, 10 } }));
            Assert.Equal(new[] { 0, 1, 10 }, card.sk);
        }

        // Giving up forgets a learned skill, in its slot too; a skill the card never learned is refused.
        [Fact]
        public void TheServerEmploysWithinThePointsAndTheEmployableCount()
        {
            server = new GameServer.Server(GameServer.Server.DefaultDataDir);
            var p = Seeded;
            var pts = p.gd.slf;
            pts.pf = pts.pe = pts.pwi = pts.pwa = pts.ps = 1000;
            var offers = JsonConvert.DeserializeObject<NetworkReceiveData_GetEmployData>(Answer(E_PROTOCOL.E_PROTOCOL_GET_EMPLOY_DATA, new { })).epl;
            var offer = offers.First(o => o.prop.Sum() > 0);
            // i is the first point kind the offer charges.
            int i = Array.FindIndex(offer.prop, x => x > 0), owned = p.gd.cd.Length;
            int[] Points() { var s = p.gd.slf; return new[] { s.pf, s.pe, s.pwi, s.pwa, s.ps }; }
            int have = Points()[i];
            Assert.Equal(0, Ask(E_PROTOCOL.E_PROTOCOL_DO_EMPLOY, new { id = offer.id, num = 2 }));
            // Two employed at offer.prop[i] each, taken from the points of kind i only.
            Assert.Equal(have - 2 * offer.prop[i], Points()[i]);
            Assert.Equal(owned + 2, p.gd.cd.Length);
            Assert.Equal(2, p.gd.cd.Skip(owned).Count(c => c.id == offer.cid));
            int bad = (int)E_ERROR.INVALID_DATA;
            // Two have already been employed, so en - 1 is asked past what remains.
            Assert.Equal(bad, Ask(E_PROTOCOL.E_PROTOCOL_DO_EMPLOY, new { id = offer.id, num = offer.en - 1 }));     // past the employable count
            pts.pf = pts.pe = pts.pwi = pts.pwa = pts.ps = 0;
            // With no points the request fails and no card is added.
            Assert.Equal(bad, Ask(E_PROTOCOL.E_PROTOCOL_DO_EMPLOY, new { id = offer.id, num = 1 }));
            Assert.Equal(owned + 2, p.gd.cd.Length);
        }
    }
}
