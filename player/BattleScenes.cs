// The mock battle's parts that the missing prefab files hold: the confirm window's buttons.
using UnityEngine;
using GameScene = CationGameController.GameScene;

namespace Player
{
    public static class BattleScenes
    {
        static BattleScenes()
        {
            Prefabs.s_windows[typeof(MockBattleYesNoController)] = new[] { "Yes=Decide", "No=Cancel" };
        }

        // Called from Scenes.Build (the first call registers the windows above, before any is opened).
        public static void Build(GameScene s, Component main) { }
    }
}
