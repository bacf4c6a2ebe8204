// The developer scenes' contents (their scene files do not exist): each debug GameScene value's main script and the buttons
// its OnPushButton reads; and the editor's way in: a scene holding __DebugSceneExecuter, its scene field set by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameScene = CationGameController.GameScene;

namespace Player
{
    public static class DebugScenes
    {
        static readonly Dictionary<Type, string[]> s_windows = new Dictionary<Type, string[]>
        {
            [typeof(DebugSoundMain)] = new[] { "BGM_Prev", "BGM_Next", "BGM_Play", "BGM_Stop", "BGM_Delay_Dec", "BGM_Delay_Inc", "SE_Prev", "SE_Next", "SE_Play",
                "EffSE_Prev", "EffSE_Next", "Back", "btnEffectDebug=EffectDebug", "btnDebugBattleMenu=DebugBattleMenu" },
            [typeof(DebugMain)] = new[] { "Btn_AutoWeaponUse", "Btn_UseWeaponWithSkill", "Btn_TimeCost" },
            [typeof(FontViewer)] = new[] { "Back" },
            [typeof(CardCharaSpineViewerController)] = new[] { "Back" },
            [typeof(AssetLoader)] = new[] { "Back" },
        };

        static readonly Dictionary<GameScene, Type> s_main = new Dictionary<GameScene, Type>
        {
            [GameScene.DebugMain] = typeof(DebugMain), [GameScene.DebugView] = typeof(DebugView), [GameScene.DebugZenvelio] = typeof(DebugZenvelio),
            [GameScene.DebugSoundMain] = typeof(DebugSoundMain), [GameScene.FontViewer] = typeof(FontViewer),
            [GameScene.CardCharaSpineViewer] = typeof(CardCharaSpineViewerController), [GameScene.AssetLoader] = typeof(AssetLoader),
            [GameScene.BattleDebug] = typeof(BattleDebugController), [GameScene.DebugFunctions] = typeof(DebugFunctionsController),
        };

        // Called from Scenes.Register.
        public static void Register()
        {
            foreach (var w in s_windows) Prefabs.s_windows[w.Key] = w.Value;
            foreach (var m in s_main) EngineHost.RegisterScene(m.Key.ToString(), () => Build(GameObject.CreatePlaceholder(m.Value.Name).AddComponent(m.Value)));
        }

        static void Build(Component main)
        {
            // the settings' switches and the move-cost slider
            foreach (var n in new[] { "EffectDebug", "DebugBattleMenu", "Btn_AutoWeaponUse", "Btn_UseWeaponWithSkill", "Btn_TimeCost" })
                if (main.transform.Find(n) is Transform t) t.GetComponent<KTUIButton>().type = ZENNEDEXButton.Type.Toggle;
            if (main is DebugMain) EngineHost.CreatePlaceholderChild(main.gameObject, "Slider_TimeCost").AddComponent<KTUISlider>();
            // the font viewer's run buttons: OnRun(font) on a uGUI button's click, which its ZENNEDEX button invokes while the uGUI one is not interactable
            if (main is FontViewer f)
                foreach (var (n, type) in new[] { ("Run_NewRodinPro", 0), ("Run_SkipStd", 1), ("Run_KsoFugen", 2) })
                {
                    var go = EngineHost.CreatePlaceholderChild(main.gameObject, n);
                    var b = go.AddComponent<UnityEngine.UI.Button>();
                    b.interactable = false;
                    b.onClick.AddListener(() => f.OnRun(type));
                    go.AddComponent<KTUIButton>().messageReciever = main.gameObject;
                }
            // the viewer's characters (the field's type is abstract: the scene holds Spine characters)
            if (main is CardCharaSpineViewerController v)
                v.cardCharas = Enumerable.Range(1, 2).Select(i => (CardCharaSpineBase)EngineHost.CreatePlaceholderChild(main.gameObject, "Chara" + i).AddComponent<CardCharaSpine>()).ToArray();
        }

        // The start program's debug start (CATION_DEBUG_SCENE or the first argument): the scene the editor would play,
        // holding __DebugSceneExecuter with its scene field set, which starts the game straight into that scene.
        public static void Launch(string scene)
        {
            var s = (GameScene)Enum.Parse(typeof(GameScene), scene, true);
            EngineHost.RegisterScene("__DebugScene", () =>
            {
                var go = GameObject.CreatePlaceholder("__DebugSceneExecuter");
                go.SetActive(false);
                go.AddComponent<__DebugSceneExecuter>().debugScene = s;
                go.SetActive(true);
            });
            SceneManager.LoadScene("__DebugScene");
        }
    }
}
