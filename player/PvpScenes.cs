// The Wrestle and War scenes as their scene files hold them (those files do not exist): the buttons each script routes, under
// the names it reads; the war field's 18 cells (3 lanes of 6), its three lane gauges and the two camps named as WarMain looks them up;
// the prep screens' teams and dummies, the battle results, the reward notices.
using System;
using System.Reflection;
using UnityEngine;
using GameScene = CationGameController.GameScene;

namespace Player
{
    public static class PvpScenes
    {
        /// <summary>
        /// Instance fields and methods of any visibility.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // Called from Scenes.Build.
        public static void Build(GameScene s, Component main)
        {
            // These are separate ifs, not else-ifs, so a main script that is several of these
            // types gets every matching part.
            if (main is CationWrestleRegistController reg)
            {
                CardScenes.Buttons(main.gameObject, main.gameObject, "TaskList", "RewardList", "RankingList", "ReplayOp");
                Named(reg.registerButton, "RegistButton", main.gameObject);
                Named(reg.registerToggle.AddComponent<KTUIButton>(), "RegistToggle", main.gameObject);
                Named(reg.toWrestleMainButton.AddComponent<KTUIButton>(), "Main", main.gameObject);
            }
            if (main is CationWrestleController wm) WrestleMain(wm);
            if (main is WarMain war) War(war);
            if (main is CationWarPrepController prep) WarPrep(prep);
            if (main is CationWarResultController wr) CardScenes.Buttons(wr.gameObject, wr.gameObject, "Back", "Help", "ToWar");
            if (main is CationBattleResultController res)
            {
                CardScenes.Buttons(res.gameObject, res.gameObject, "Back");
                Named(res.inviNextBtn.AddComponent<KTUIButton>(), "InviNext", res.gameObject);   // the whole screen: a tap goes on
            }
            if (main is CationDaimyoPrepController dp)
            {
                // the start buttons start hidden: the screen shows the one its mode uses (the wrestle ones in Wrestle only)
                Named(dp.wrestleStartButton, "Battle", dp.gameObject).gameObject.SetActive(false);
                Named(dp.wrestlePowerUpStartButton, "PowerUpBattle", dp.gameObject).gameObject.SetActive(false);
                // The mini and plain start buttons share the name Battle with the wrestle one.
                // Only the one its mode uses is ever shown.
                Named(dp.miniStartButton, "Battle", dp.gameObject).gameObject.SetActive(false);
                Named(dp.toManageDeck, "ManageDeck", dp.gameObject);
                Named(dp.startButton, "Battle", dp.gameObject).gameObject.SetActive(false);
                // Also called from WarPrep. The padding only grows lists, so calling it again
                // changes nothing.
                Registry();
            }
        }

        // The prep screen: the team pages' card faces, the opponent button prefab and its faces, the screen's buttons.
        static void WarPrep(CationWarPrepController m)
        {
            var go = m.gameObject;
            CardScenes.Buttons(go, go, "ManageDeck", "AutoButton");
            // Each of these reports straight to the prep screen's own object.
            foreach (var (b, n) in new[] { (m.normalButton, "NormalPower"), (m.fullPowerButton, "FullPower"), (m.startButton, "StartButton"),
                (m.replayBattleButton, "ReplayBattle"), (m.nextButton, "NextBattle") })
            {
                b.name = n;
                b.messageReciever = go;
            }
            CardScenes.Prep(m.playerDeck, m.OnChangeDeck);
            Faces(m.warDeck);
            // Prefab keeps a value that is not a placeholder, so opp may be the object already
            // there. The next line relies on its fields.
            var opp = (WarOpponentButtonController)Prefab(m, "masterWarOpponent");
            Prefab(opp, "masterCardFace");
            // the opponent's button is its root (the event is the name the prep screen gives the copy)
            if (opp.button != null && opp.button.gameObject != opp.gameObject) UnityEngine.Object.DestroyImmediate(opp.button.gameObject);
            // Reuses a KTUIButton already on the root rather than adding a second one.
            opp.button = opp.gameObject.GetComponent<KTUIButton>() ?? opp.gameObject.AddComponent<KTUIButton>();
            Prefab(m, "masterWarStats");
            Registry();
            // the dummies' effects play the sprite animation the game loads for them (the filling's blanks are of the base class, which never ends)
            foreach (var fx in ((DumController)Prefab(m, "masterDum")).effectControllers ?? new AnimeController[0])
            {
                // Only objects of exactly AnimeBase are destroyed; subclasses stay.
                foreach (var a in fx.animations ?? new AnimeBase[0]) if (a != null && a.GetType() == typeof(AnimeBase)) UnityEngine.Object.DestroyImmediate(a.gameObject);
                // The array is refilled with nulls of the same length, or one entry when it was
                // null. Every surviving subclass entry is dropped from it too.
                fx.animations = new AnimeBase[fx.animations?.Length ?? 1];
            }
        }

        // The sprite registry's lists as long as the indices the prep screens ask: the dummies' body animations (one for each of
        // AnimeController's 19 states and facings) and the reward icons up to the riceball's (50).
        static void Registry()
        {
            var reg = SpriteCorrecter.Instance;
            foreach (var f in typeof(SpriteCorrecter).GetFields(Any))
            {
                // SpriteAnime[] fields pad to 19, fields named spriteReward... pad to 51 so index
                // 50 exists, and all others are skipped.
                int n = f.FieldType == typeof(SpriteAnime[]) ? 19 : f.Name.StartsWith("spriteReward") ? 51 : 0;
                // A field that is not an array, or is already long enough, is left as it is. Lists
                // are never shortened.
                if (n == 0 || !(f.GetValue(reg) is Array have) || have.Length >= n) continue;
                var all = Array.CreateInstance(f.FieldType.GetElementType(), n);
                // Existing entries keep their indices. Growing from 48 to 51 adds blanks at 48, 49
                // and 50, each named after the field and its index.
                have.CopyTo(all, 0);
                for (int i = have.Length; i < n; i++) all.SetValue(EngineHost.CreateBlank(f.FieldType.GetElementType(), f.Name + "[" + i + "]"), i);
                f.SetValue(reg, all);
            }
        }

        // A team page's five card faces, each a copy of the card face prefab.
        static void Faces(PrepDeck deck)
        {
            var f = typeof(PrepDeck).GetField("cardFaces", Any);
            // The filled faces are destroyed before the five copies replace the array.
            foreach (var old in (CardFace[])f.GetValue(deck) ?? new CardFace[0]) if (old != null) UnityEngine.Object.DestroyImmediate(old.gameObject);
            // The template face is never put into the array; only its five copies are.
            var face = (CardFace)EngineHost.CreateBlank(typeof(CardFace), "CardFace");
            EngineHost.CreatePlaceholderChild(face.gameObject, "Health").AddComponent<CardFrameHealthController>();   // the hp each unit has left
            var faces = new CardFace[5];
            for (int i = 0; i < 5; i++)
            {
                faces[i] = UnityEngine.Object.Instantiate(face, deck.transform);
                // The copies are named Card_0 to Card_4.
                faces[i].name = "Card_" + i;
            }
            f.SetValue(deck, faces);
        }

        static void WrestleMain(CationWrestleController m)
        {
            var go = m.gameObject;
            CardScenes.Buttons(go, go, "TaskList", "RewardList", "RankingList", "ReplayOp", "RankDetail");
            Named(m.startButton, "StartButton", go);
            Named(m.feverBase, "FeverBase", go);
            Named(m.toRegistButton.AddComponent<KTUIButton>(), "Regist", go);
            // the fever buy button holds its own controller (the event is its own name); its dialog shows koban before and after
            var buy = m.billingFever.gameObject.AddComponent<WrestleBuyFeverGaugeController>();
            // The fever buy button reports to its own object, the one holding the new controller.
            Named(m.billingFever, "BillingFever", buy.gameObject);
            var dialog = (Component)Prefab(buy, "masterBuyDialog");
            foreach (var n in new[] { "KobanPrevText", "KobanAfterText" })
                EngineHost.CreatePlaceholderChild(dialog.gameObject, n).AddComponent<TMPro.TextMeshProUGUI>();
            foreach (var f in new[] { "masterWrestleRankDetailLarge", "masterWrestleRankDetailSmall", "masterWrestleProdemote", "masterWrestlePhaseRanking",
                "masterFeverBar", "masterFullFeverGauge" })
                Prefab(m, f);
            // the league ranking popup: its page buttons under the names its OnPushButton reads, Close and the jump to the player's page
            var ranking = (WrestlePhaseRankingController)Prefab(m, "masterWrestlePhaseRanking");
            Named(ranking.leftBtn, "Left", ranking.gameObject);
            Named(ranking.rightBtn, "Right", ranking.gameObject);
            Named(ranking.leftMostBtn, "LeftMost", ranking.gameObject);
            CardScenes.Buttons(ranking.gameObject, ranking.gameObject, "Close", "ToPlayer");
            // Always a fresh window; any value the filling gave is replaced without being
            // destroyed.
            m.masterWrestlePhaseReward = PhaseRewardPrefab();
        }

        // The phase reward notice: one window holding the notice and its reward popup (Close ends both), no single reward name.
        static WrestlePhaseRewardController PhaseRewardPrefab()
        {
            var w = (WrestlePhaseRewardController)EngineHost.CreateBlank(typeof(WrestlePhaseRewardController), "WrestlePhaseReward");
            // The filled popup goes, and the popup lives on the window's own object instead.
            if (w.rewardPopup != null) UnityEngine.Object.DestroyImmediate(w.rewardPopup.gameObject);
            w.rewardPopup = w.gameObject.AddComponent<RewardPopupController>();
            w.rewardPopup.rewardGrp = RewardGroups.WrestlePhaseReward;
            if (w.rewardPopup.rewardName != null) UnityEngine.Object.DestroyImmediate(w.rewardPopup.rewardName.gameObject);
            w.rewardPopup.rewardName = null;
            CardScenes.Buttons(w.gameObject, w.gameObject, "Close", "GoPresent");
            return w;
        }

        // The field names a prefab (an asset, copied by the script), not an object of the scene.
        static UnityEngine.Object Prefab(Component c, string field)
        {
            // Unlike InboxScenes.Prefab, an object that is not a placeholder is returned
            // untouched.
            var f = c.GetType().GetField(field, Any);
            var old = f.GetValue(c) is Component oc && oc != null ? oc.gameObject : f.GetValue(c) as GameObject;
            if (old != null && !old.isPlaceholder) return (UnityEngine.Object)f.GetValue(c);
            // The placeholder is destroyed before the blank takes its field.
            if (old != null) UnityEngine.Object.DestroyImmediate(old);
            var blank = EngineHost.CreateBlank(f.FieldType, field);
            f.SetValue(c, blank);
            return blank;
        }

        // A war reward notice: its pages are reward popups inside the one window (shown as the notice turns them), each listing its
        // rewards as drop rows; no single reward name.
        static T RewardWindow<T>(params string[] pages) where T : Component
        {
            var w = (T)EngineHost.CreateBlank(typeof(T), typeof(T).Name);
            foreach (var f in pages)
            {
                var p = (RewardPopupController)Get(w, f);
                // Every listed page is active in the asset.
                p.gameObject.SetActive(true);
                p.rewardGrp = RewardGroups.WarPhaseReward;
                if (p.rewardName != null) UnityEngine.Object.DestroyImmediate(p.rewardName.gameObject);
                p.rewardName = null;
                // A dropList and content are made only when the filling left none.
                var list = p.dropList ?? (p.dropList = EngineHost.CreatePlaceholderChild(p.gameObject, "dropList").AddComponent<ShrineDropListController>());
                if (list.content == null) list.content = EngineHost.CreatePlaceholderChild(list.gameObject, "content").transform;
                if (list.masterDrop != null) UnityEngine.Object.DestroyImmediate(list.masterDrop.gameObject);    // filled past the depth: empty
                // Each page gets its own masterDrop blank.
                list.masterDrop = (ShrineDropDetailController)EngineHost.CreateBlank(typeof(ShrineDropDetailController), "masterDrop");
            }
            CardScenes.Buttons(w.gameObject, w.gameObject, "Close", "GoPresent");
            return w;
        }

        static void War(WarMain war)
        {
            // The phase notice has two pages and the final notice three.
            war.masterWarPhaseReward = RewardWindow<WarPhaseRewardController>("rankingRewardPopup", "occupyRewardPopup");
            war.masterWarReward = RewardWindow<WarRewardController>("rankingRewardPopup", "occupyRewardPopup", "sideRewardPopup");
            CardScenes.Buttons(war.gameObject, war.gameObject, "TaskList", "RewardList", "RankingList", "ReplayOp");
            var field = (RectTransform)Get(war, "field");
            // ZoomOut starts hidden.
            Named(((GameObject)Get(war, "zoomOut")).AddComponent<KTUIButton>(), "ZoomOut", war.gameObject).gameObject.SetActive(false);
            var regist = (WarSide)Get(war, "regist");
            var lane = (WarSide)Get(war, "lane");
            lane.gameObject.AddComponent<CanvasGroup>();
            lane.transform.SetParent(field, false);          // the lane gauges sit on the field that zooms
            foreach (var side in new[] { regist, lane })
            {
                // n restarts on each side, so both sides have Daimyo_1 and Daimyo_2.
                int n = 1;
                foreach (var f in new[] { "daimyoLeft", "daimyoRight" })
                {
                    var d = (WarDaimyo)Get(side, f);
                    d.name = "Daimyo_" + n++;
                    // Only the registration side's camps get a Join button.
                    if (side == regist) CardScenes.Buttons(d.gameObject, d.gameObject, "Join");
                    var grid = (WarGrid)Get(d, "grid");
                    // Three rows of six cells make 18 cells. The two sprites come after the rows.
                    if (grid != null) foreach (var r in new[] { "row1", "row2", "row3" }) Sized(grid, r, 6);
                    if (grid != null) Sized(grid, "sprite", 2);
                }
                var floor = (WarFloor)Get(side, "warFloor");
                if (floor != null)
                    foreach (var r in new[] { "row1", "row2", "row3", "spriteSelfRow1", "spriteSelfRow2", "spriteSelfRow3", "spriteEnemyRow1", "spriteEnemyRow2", "spriteEnemyRow3" })
                        Sized(floor, r, 6);
                var unit = (WarUnit)Get(side, "warUnit");
                // A side without a unit gets no unit arrays and no lane gauges.
                if (unit == null) continue;
                Sized(unit, "spriteSelf", 4);
                Sized(unit, "spriteEnemy", 4);
                foreach (var r in new[] { "row1", "row2", "row3" })
                {
                    Sized(unit, r, 6);
                    // Each cell animation gets at least four sprite slots. A shorter list is
                    // replaced by four nulls and its old sprites are dropped.
                    foreach (var a in (ImageAnime[])Get(unit, r)) if (a.sprites == null || a.sprites.Length < 4) a.sprites = new Sprite[4];
                }
                // There are three gauges, named Lane_1 to Lane_3.
                Sized(unit, "gauge", 3);
                int lanes = 1;
                foreach (var g in (WarGauge[])Get(unit, "gauge"))
                {
                    g.name = "Lane_" + lanes++;
                    Filled(g);
                    CardScenes.Buttons(g.gameObject, g.gameObject, "Gauge");
                }
            }
        }

        // A component below the filling's depth: its unset scene-object fields get blanks as the scene file would give.
        static void Filled(Component c)
        {
            // Only Component-typed fields that are null or destroyed get a child. Arrays and
            // GameObject fields are left alone.
            foreach (var f in c.GetType().GetFields(Any))
                if (typeof(Component).IsAssignableFrom(f.FieldType) && f.GetValue(c) as Component == null)
                    f.SetValue(c, EngineHost.CreatePlaceholderChild(c.gameObject, f.Name).AddComponent(f.FieldType));
        }

        static object Get(object o, string field) => o.GetType().GetField(field, Any).GetValue(o);

        // The scene's array has n entries (the filling gave it its own count); new ones are blanks of its element type.
        static void Sized(object o, string field, int n)
        {
            var f = o.GetType().GetField(field, Any);
            var old = (Array)f.GetValue(o);
            var et = f.FieldType.GetElementType();
            var a = Array.CreateInstance(et, n);
            for (int i = 0; i < n; i++)
            {
                // Existing entries keep their index.
                object v = old != null && i < old.Length ? old.GetValue(i) : null;
                // On a component owner, a missing component entry becomes a child named after the
                // field and index, such as row1_4. Anything else becomes a blank.
                if (v == null && typeof(Component).IsAssignableFrom(et) && o is Component c)
                    v = EngineHost.CreatePlaceholderChild(c.gameObject, field + "_" + i).AddComponent(et);
                else if (v == null) v = EngineHost.CreateBlank(et, field + "_" + i);
                a.SetValue(v, i);
            }
            // With 8 old entries and n of 6, entries 6 and 7 are destroyed. Old arrays on an owner
            // that is not a component are dropped from the field without being destroyed.
            if (old != null && o is Component)
                for (int i = n; i < old.Length; i++) if (old.GetValue(i) is Component extra && extra != null) UnityEngine.Object.DestroyImmediate(extra.gameObject);
            f.SetValue(o, a);
        }

        // A button of the scene's, under the name its OnPushButton reads, reporting to `receiver`.
        internal static T Named<T>(T b, string name, GameObject receiver) where T : ZENNEDEXButton
        {
            // Both the name and the receiver are overwritten. b is returned so a caller can chain,
            // for example to hide it.
            b.name = name;
            b.messageReciever = receiver;
            return b;
        }
    }
}
