// The tutorial's scene parts that the missing scene and prefab files hold: the battle replay's buttons, its face list and
// its prefabs (units, faces, the start banner, the end window), and the units' effect animations.
using System.Linq;
using UnityEngine;
using GameScene = CationGameController.GameScene;

namespace Player
{
    public static class TutorialScenes
    {
        static TutorialScenes()
        {
            Prefabs.s_windows[typeof(CationBattleReplayController)] = new[] { "Skip", "Prev", "Next", "Turn_1", "Turn_2", "Turn_3", "Turn_4", "Turn_5" };
            Prefabs.s_windows[typeof(CationBattleReplayEndController)] = new[] { "Replay", "Back" };
        }

        // Called from Scenes.Build.
        public static void Build(GameScene s, Component main)
        {
            if (!(main is CationBattleReplayController replay)) return;
            EngineHost.CreatePlaceholderChild(EngineHost.CreatePlaceholderChild(main.gameObject, "CanvasBR"), "CenterAlign");
            replay.masterDum = Asset(replay, replay.masterDum);
            replay.masterFace = Asset(replay, replay.masterFace);
            replay.masterStart = Asset(replay, replay.masterStart);
            replay.masterReplayEnd = Asset(replay, replay.masterReplayEnd);
            // the end window's replayCon is set by the scene when it opens the window
            Object.DestroyImmediate(replay.masterReplayEnd.replayCon.gameObject);
            replay.masterReplayEnd.replayCon = null;
            // the end window's unit rows: ten (five allies, then five enemies)
            var rows = replay.masterReplayEnd.unitResults;
            replay.masterReplayEnd.unitResults = rows.Concat(Enumerable.Range(rows.Length, 10 - rows.Length).Select(i =>
                EngineHost.CreatePlaceholderChild(replay.masterReplayEnd.gameObject, "unitResults[" + i + "]").AddComponent<UnitResultStatController>())).ToArray();
            // each row's HP change text sits in its marker (down, up): shown only with a change
            foreach (var row in replay.masterReplayEnd.unitResults)
                for (int k = 0; k < 2; k++) row.healthDiffText[k].transform.SetParent(row.healthDiff[k].transform, false);
        }

        // Runs when a script on a placeholder got its fields filled (as Prefabs.Fill).
        public static void Fill(Component c)
        {
            // A unit's effects are particle animations: a blank one has no particles, so it is over at once.
            if (c is AnimeController anime && anime.animations != null)
                for (int i = 0; i < anime.animations.Length; i++)
                {
                    var a = anime.animations[i];
                    if (a == null || a.GetType() != typeof(AnimeBase) || !a.gameObject.isPlaceholder) continue;
                    var go = a.gameObject;
                    Object.DestroyImmediate(a);
                    anime.animations[i] = go.AddComponent<ParticleAnime>();
                }
        }

        // The scene's field names a prefab (an asset: it wakes in its copies), not one of its own objects.
        static T Asset<T>(Component owner, T scene) where T : Component
        {
            if (scene != null && scene.transform.parent == owner.transform) Object.DestroyImmediate(scene.gameObject);
            return (T)EngineHost.CreateBlank(typeof(T), typeof(T).Name);
        }
    }
}
