// The shrine battle scene and its prefabs, as their scene and prefab files hold them (those files do not exist): the map tile
// (its "Out" button and tap collider), the unit prefabs ShrineBattle copies out of PrefabShrineAllUnits, the face lists, the
// board's buttons, the shrine windows' buttons, and the sizes of the arrays the battle dummies and faces index.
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
            [typeof(ShrineDefeatContinueController)] = new[] { "Retry", "GiveUp" },
            [typeof(ShrineGiveUpDoneController)] = new[] { "GiveUp" },
        };

        // Called from Scenes.Build.
        public static void Build(GameScene s, Component main)
        {
            if (!(main is ShrineBattle sb)) return;
            var map = Prefab("ShrineBattleMap").AddComponent<ShrineMapController>();
            var tile = Prefab("MapTile");
            tile.AddComponent<ShrineMapTile>();
            tile.AddComponent<MouseCollider>();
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

        static Sprite[] Sheet(Sprite[] have, string name)
        {
            var sheet = new Sprite[20];
            for (int i = 0; i < sheet.Length; i++)
                sheet[i] = have != null && i < have.Length ? have[i] : (Sprite)EngineHost.CreateBlank(typeof(Sprite), name + "[" + i + "]");
            return sheet;
        }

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
            }
            // an action's sprite animation plays once (the battle replay waits for its end); blanks do not loop
            if (c is SpriteAnime sprite) sprite.loop = false;
            if (c is ParticleAnime particle) particle.loop = false;
            if (c is DaimyoBannerController banner)
                banner.difficultyStars = Blanks(banner.difficultyStars, 7, "difficultyStars");  // one for each difficulty step
            if (c is FaceController face)
                face.statsUpDown = Blanks(face.statsUpDown, 11, "statsUpDown");     // one for each of FaceController._statsUpDowns
        }

        static GameObject[] Blanks(GameObject[] have, int n, string name)
        {
            var all = new GameObject[n];
            for (int i = 0; i < n; i++) all[i] = have != null && i < have.Length ? have[i] : (GameObject)EngineHost.CreateBlank(typeof(GameObject), name + "[" + i + "]");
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
