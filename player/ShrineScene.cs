// The shrine battle scene and its prefabs, as their scene and prefab files hold them (those files do not exist): the map tile
// (its "Out" button and tap collider), the unit prefabs ShrineBattle copies out of PrefabShrineAllUnits, the face lists, the
// board's buttons and tile names, the group battle window, the shrine and battle windows' buttons, and the sizes of the arrays
// the battle dummies, stills and faces index.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using GameScene = CationGameController.GameScene;

namespace Player
{
    public static class ShrineScene
    {
        // The buttons of the shrine windows, under the names their OnPushButton reads ("A=B": the window's button A is named B;
        // "-name": a plain object the window looks up). The yes/no windows' own Yes and No buttons come with KTUIYesNo.
        static readonly Dictionary<Type, string[]> s_windows = new Dictionary<Type, string[]>
        {
            [typeof(ShrineStageStart)] = new[] { "StartStageTap", "-WindowParent" },
            [typeof(ShrineStageClear)] = new[] { "StartTurnTap", "-WindowParent" },
            [typeof(ShrinePlayerTurnEndYesNo)] = new[] { "Yes=Decide", "No=Cancel" },
            [typeof(ShrinePauseMenuController)] = new[] { "btnPause=Pause", "btnClear=Clear", "Close", "Option", "Help" },
            [typeof(ShrineDefeatContinueController)] = new[] { "Retry", "btnGiveUp=GiveUp" },
            [typeof(ShrineGiveUpDoneController)] = new[] { "GiveUp" },
            [typeof(EventContinueController)] = new[] { "Next", "Back", "GiveUp" },
            [typeof(BattleResult)] = new[] { "Yes=ViewReplay", "No=Cancel" },
            [typeof(Scout)] = new[] { "btnClose=Close", "btnAccept=Accept", "btnCancel=Cancel", "btnBuy=BuyBtn", "feedMore=FeedMore", "feedLess=FeedLess", "CardStatus" },
        };

        // Called from Scenes.Build.
        public static void Build(GameScene s, Component main)
        {
            if (!(main is ShrineBattle sb)) return;
            var map = Prefab("ShrineBattleMap").AddComponent<ShrineMapController>();
            var tile = Prefab("MapTile");
            tile.AddComponent<ShrineMapTile>();
            tile.AddComponent<MouseCollider>();
            tile.AddComponent<TileName>();
            var outButton = Child(tile, "Out").AddComponent<KTUIButton>();
            outButton.messageReciever = tile;
            Replace(ref map.PrefabMapTile, tile);
            Replace(ref sb.PrefabShrineBattleMap, map.gameObject);

            var units = Prefab("ShrineAllUnits");
            var player = Child(units, "PlayerShrineKeyUnit");
            player.SetActive(false);
            player.AddComponent<ShrineUnitPlayerCard>();
            player.AddComponent<ZENNEDEXDragMove>();
            var enemy = Child(units, "EnemyShrineKeyUnit");
            enemy.SetActive(false);
            enemy.AddComponent<ShrineUnitNpc>();
            enemy.AddComponent<KTUIButton>();
            Replace(ref sb.PrefabShrineAllUnits, units);

            // the face lists: a face prefab, a slot for each of the 6 units a side, and the parents the faces go in
            var faces = sb.faceList;
            var face = Prefab("FaceCon").AddComponent<FaceController>();
            if (faces.masterFaceCon != null) Object.DestroyImmediate(faces.masterFaceCon.gameObject);
            faces.masterFaceCon = face;
            faces.pFacePositions = Slots(faces.gameObject, "LeftpFacePositions");
            faces.eFacePositions = Slots(faces.gameObject, "RighteFacePositions");

            // the board's own buttons
            sb.playerTurnEndButton.name = "ShrineTurnEnd";
            sb.playerTurnEndButton.AddComponent<KTUIButton>().messageReciever = sb.gameObject;
            foreach (var n in new[] { "Options", "ShrineDisplayChange" })
                Child(sb.gameObject, n, false).AddComponent<KTUIButton>().messageReciever = sb.gameObject;

            // the group battle window: a prefab of its own (an asset), filled as deep as its lists need
            if (sb.masterBattleSetup != null && sb.masterBattleSetup.transform.parent == sb.transform) Object.DestroyImmediate(sb.masterBattleSetup.gameObject);
            var setup = sb.masterBattleSetup = (BattleSetup)EngineHost.CreateBlank(typeof(BattleSetup), "BattleSetup");
            setup.battleButton.name = "Fight";
            setup.backButton.name = "Back";
            setup.saveDeck.name = "Save";
            // the deck, formation and joint skill tabs' buttons, and the tutorial's highlight on Fight
            foreach (var n in new[] { "ManageDeck", "FormationChange", "JointSkillChange" })
                Child(setup.gameObject, n).AddComponent<KTUIButton>().messageReciever = setup.gameObject;
            Child(setup.battleButton.gameObject, "TutorialFightChild").SetActive(false);
            // the card cells are prefabs of their own (filled below the window's depth); the team's cells are made by Deck.Init
            var still = (CardStill)EngineHost.CreateBlank(typeof(CardStill), "CardStill");
            setup.masterDeck.cardStillPrefab = setup.cardListEdit.cardStillPrefab = still;
            foreach (var c in setup.masterDeck.cardStillList) Object.DestroyImmediate(c.gameObject);
            foreach (var c in setup.masterDeck.deckDragList) Object.DestroyImmediate(c.gameObject);
            setup.masterDeck.cardStillList = null;
            setup.masterDeck.deckDragList = null;
            foreach (var deck in new[] { setup.playerDeck, setup.enemyDeck })
            {
                // a team preview's five card faces (below the filling's depth: the prefab's own faces)
                var f = typeof(PrepDeck).GetField("cardFaces", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                var a = (CardFace[])f.GetValue(deck);
                for (int i = 0; i < a.Length; i++)
                    if (a[i] == null || a[i].rank == null) a[i] = Child(deck.gameObject, "card" + (i + 1)).AddComponent<CardFace>();
            }

            // the drop counter's icon (drops fly to it)
            Child(sb.gameObject, "icon_treasure", false);

            // the win target marker: an arrow over a unit, a glow on a tile
            var arrow = Prefab("WinTargetArrow");
            Child(arrow, "arrow").SetActive(false);
            Child(arrow, "glow").SetActive(false);
            Replace(ref sb.PrefabWinTargetArrow, arrow);

            // runtime state, empty in the scene file
            Replace(ref sb.draggingUnit, null);
            Object.DestroyImmediate(sb.dragSelectTile?.gameObject);
            Object.DestroyImmediate(sb.dragSelectValidMoveTile?.gameObject);
            sb.dragSelectTile = sb.dragSelectValidMoveTile = null;

            // the map sheets of the sprite registry: a sprite for each ShrineFieldData and StageArrangementItemType id
            var reg = SpriteCorrecter.Instance;
            reg.spriteMapChips = Sheet(reg.spriteMapChips, "spriteMapChips");
            reg.spriteMapItems = Sheet(reg.spriteMapItems, "spriteMapItems");
        }

        // A tile's copy is named by its id once the map has placed it ("MapTile38"), so that a tap can name it.
        class TileName : MonoBehaviour
        {
            void Start() { name = "MapTile" + GetComponent<ShrineMapTile>().id; }
        }

        static Sprite[] Sheet(Sprite[] have, string name)
        {
            var sheet = new Sprite[20];
            for (int i = 0; i < sheet.Length; i++)
                sheet[i] = have != null && i < have.Length ? have[i] : (Sprite)EngineHost.CreateBlank(typeof(Sprite), name + "[" + i + "]");
            return sheet;
        }

        static bool s_detailFilling;

        // Runs when a script on a placeholder got its fields filled (as Prefabs.Fill).
        public static void Fill(Component c)
        {
            if (s_windows.TryGetValue(c.GetType(), out var names))
                foreach (var n in names)
                {
                    if (n.StartsWith("-")) { Child(c.gameObject, n.Substring(1), false); continue; }
                    int eq = n.IndexOf('=');
                    if (eq > 0) { var t = c.transform.Find(n.Substring(0, eq)); if (t != null) t.name = n.Substring(eq + 1); continue; }
                    var b = Child(c.gameObject, n, false).AddComponent<KTUIButton>();
                    b.messageReciever = c.gameObject;
                }
            if (c is DumController dum)
            {
                // the sprite animations of a dummy are made by code (AnimeController.init sizes them)
                if (dum.masterAnimeCon != null)
                {
                    foreach (var a in dum.masterAnimeCon.animations ?? new AnimeBase[0]) if (a != null) Object.DestroyImmediate(a.gameObject);
                    dum.masterAnimeCon.animations = new AnimeBase[0];
                }
                // one effect for each DumController._Effect
                var fx = new AnimeController[(int)DumController._Effect.LAST];
                for (int i = 0; i < fx.Length; i++)
                    fx[i] = dum.effectControllers != null && i < dum.effectControllers.Length ? dum.effectControllers[i]
                        : (AnimeController)EngineHost.CreateBlank(typeof(AnimeController), "effectControllers[" + i + "]");
                dum.effectControllers = fx;
                // an effect plays the sprite animation the game loads for it (the filling's blanks are of the base class, which never ends)
                foreach (var e in fx)
                {
                    foreach (var a in e.animations ?? new AnimeBase[0]) if (a != null && a.GetType() == typeof(AnimeBase)) Object.DestroyImmediate(a.gameObject);
                    e.animations = new AnimeBase[Math.Max(e.animations?.Length ?? 0, 19)];
                }
            }
            if (c is Scout scout)
            {
                // its buttons answer to the window; Close and the manga lines show once the scout is decided
                foreach (var btn in new[] { scout.btnClose, scout.btnAccept, scout.btnCancel, scout.btnBuy, scout.feedMore, scout.feedLess }) btn.messageReciever = c.gameObject;
                scout.btnClose.gameObject.SetActive(false);
                scout.mangaLines.SetActive(false);
            }
            // an action's sprite animation plays once (the battle replay waits for its end); blanks do not loop
            if (c is SpriteAnime sprite) sprite.loop = false;
            if (c is ParticleAnime particle) particle.loop = false;
            if (c is ShrineRequestDetailController detail && !s_detailFilling)
            {
                // the detail window's banner and stage hints are prefabs of their own (filled below the window's depth; the
                // banner's own detail window stays as it is)
                s_detailFilling = true;
                if (detail.masterDaimyoBanner == null || detail.masterDaimyoBanner.titleTextDungeon == null)
                    detail.masterDaimyoBanner = (DaimyoBannerController)EngineHost.CreateBlank(typeof(DaimyoBannerController), "DaimyoBanner");
                if (detail.masterStageHint == null || detail.masterStageHint.masterCardFace == null || detail.masterStageHint.masterCardFace.rank == null)
                    detail.masterStageHint = (StageHintItemController)EngineHost.CreateBlank(typeof(StageHintItemController), "StageHint");
                if (detail.dropList != null && (detail.dropList.masterDrop == null || detail.dropList.masterDrop.firstReward == null))
                    detail.dropList.masterDrop = (ShrineDropDetailController)EngineHost.CreateBlank(typeof(ShrineDropDetailController), "ShrineDropDetail");
                if (detail.dropList != null && detail.dropList.content == null)
                    detail.dropList.content = EngineHost.CreatePlaceholderChild(detail.dropList.gameObject, "content").transform;
                s_detailFilling = false;
            }
            if (c is DaimyoBannerController banner)
                banner.difficultyStars = Blanks(banner.difficultyStars, 7, "difficultyStars");  // one for each difficulty step
            if (c is BattleReplayResultSwfController result)
            {
                // the result's movies: win, draw, lose (their art is the word)
                result.swfsJP = Outcomes(result, result.swfsJP, "swfsJP");
                result.swfsTW = Outcomes(result, result.swfsTW, "swfsTW");
            }
            if (c is BattleStillController still)
            {
                // the skill name's letters: six even, five odd, and a reading after each length
                still.kanjiTextEven = Texts(still, still.kanjiTextEven, 6, "kanjiTextEven");
                still.kanjiTextOdd = Texts(still, still.kanjiTextOdd, 5, "kanjiTextOdd");
                still.furiText = Texts(still, still.furiText, 7, "furiText");
            }
            if (c is FaceController face)
            {
                // the skill description prefab: a frame for each side and the text
                var desc = face.masterSkillDescription;
                if (desc != null && desc.transform.Find("base_m") == null)
                {
                    foreach (var n in new[] { "base_m", "base_e" }) EngineHost.CreatePlaceholderChild(desc, n).SetActive(false);
                    EngineHost.CreatePlaceholderChild(desc, "description").AddComponent<TMPro.TextMeshProUGUI>();
                }
                face.statsUpDown = Blanks(face.statsUpDown, 11, "statsUpDown");     // one for each of FaceController._statsUpDowns
            }
            // the drops so far of the pause menu and the defeat window: the drop is a prefab of its own (filled below the window's depth)
            var drops = (c as ShrinePauseMenuController)?.dropList ?? (c as ShrineDefeatContinueController)?.dropList;
            if (drops != null && (drops.masterDrop == null || drops.masterDrop.explosion == null))
                drops.masterDrop = (ShrineDropDetailController)EngineHost.CreateBlank(typeof(ShrineDropDetailController), "ShrineDropDetail");
            // the give-up window's frame (below the filling's depth)
            if (c is ShrineGiveUpDoneController done && done.objWindowParent == null) done.objWindowParent = Child(c.gameObject, "WindowParent", false);
        }

        static GameObject[] Blanks(GameObject[] have, int n, string name)
        {
            var all = new GameObject[n];
            for (int i = 0; i < n; i++) all[i] = have != null && i < have.Length ? have[i] : (GameObject)EngineHost.CreateBlank(typeof(GameObject), name + "[" + i + "]");
            return all;
        }

        static FTRuntime.SwfClipController[] Outcomes(Component c, FTRuntime.SwfClipController[] have, string name)
        {
            var all = new FTRuntime.SwfClipController[3];
            string[] words = { "WIN", "DRAW", "LOSE" };
            for (int i = 0; i < 3; i++)
            {
                all[i] = have != null && i < have.Length ? have[i] : EngineHost.CreatePlaceholderChild(c.gameObject, name + "[" + i + "]").AddComponent<FTRuntime.SwfClipController>();
                EngineHost.CreatePlaceholderChild(all[i].gameObject, "word").AddComponent<TMPro.TextMeshProUGUI>().text = words[i];
                all[i].gameObject.SetActive(false);         // Init shows the one of the result
            }
            return all;
        }

        static TMPro.TMP_Text[] Texts(Component c, TMPro.TMP_Text[] have, int n, string name)
        {
            var all = new TMPro.TMP_Text[n];
            for (int i = 0; i < n; i++)
                all[i] = have != null && i < have.Length ? have[i] : EngineHost.CreatePlaceholderChild(c.gameObject, name + "[" + i + "]").AddComponent<TMPro.TextMeshProUGUI>();
            return all;
        }

        static GameObject[] Slots(GameObject list, string parentName)
        {
            var parent = GameObject.CreatePlaceholder(parentName);
            parent.transform.SetParent(list.transform, false);
            var slots = new GameObject[ShrineBattle.MAX_PLAYER_UNIT_NUM];
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i] = GameObject.CreatePlaceholder(parentName + i);
                slots[i].transform.SetParent(parent.transform, false);
            }
            return slots;
        }

        static GameObject Prefab(string name) => GameObject.CreatePlaceholder(name, true);

        static GameObject Child(GameObject parent, string name, bool asset = true)
        {
            var go = GameObject.CreatePlaceholder(name, asset);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static void Replace(ref GameObject field, GameObject prefab)
        {
            if (field != null && field.isPlaceholder) Object.DestroyImmediate(field);
            field = prefab;
        }
    }
}
