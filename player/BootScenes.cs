// The start-up area's scene parts that the missing scene and prefab files hold: the title's take-over windows (their
// buttons and input boxes) and the first-launch notice over the title in the resident scene.
using UnityEngine;
using GameScene = CationGameController.GameScene;

namespace Player
{
    public static class BootScenes
    {
        static BootScenes()
        {
            Prefabs.s_windows[typeof(AccountLoadMainController)] = new[] { "Check", "Load", "Close", "*masterDetails", "*masterLogin" };
            Prefabs.s_windows[typeof(AccountLoadDetailsController)] = new[] { "Close" };
            Prefabs.s_windows[typeof(AccountLoadLoginController)] = new[] { "confirm=Confirm", "Cancel", "*masterLoginConfirm" };
            Prefabs.s_windows[typeof(AccountLoadLoginConfirmController)] = new[] { "Confirm", "Cancel", "*masterLoginDone" };
            Prefabs.s_windows[typeof(AccountLoadLoginDoneController)] = new[] { "Close" };
        }

        // The resident scene's first-launch notice (GameNoticeController): a language choice on a new install, then the
        // start-up warning over the title, which a tap ends. It is the scene's first object: it starts before
        // CationGameController keeps the scene's objects across scenes, so the popup it opens is kept too.
        public static void MainScene()
        {
            var notice = GameObject.CreatePlaceholder("GameNotice").AddComponent<GameNoticeController>();
            EngineHost.CreatePlaceholderChild(notice.gameObject, "Notice").AddComponent<KTUIButton>();
            Object.DestroyImmediate(notice.languageSelectPopupPrefab.gameObject);
            notice.languageSelectPopupPrefab = (LanguageSelectPopup)EngineHost.CreateBlank(typeof(LanguageSelectPopup), "languageSelectPopup");
        }

        // Called from Scenes.Build: the title's take-over prefab (DataButton instantiates it).
        public static void Build(GameScene s, Component main)
        {
            if (!(main is TitleMain title)) return;
            if (title.masterAccountLoadMain != null) Object.DestroyImmediate(title.masterAccountLoadMain);
            title.masterAccountLoadMain = ((Component)EngineHost.CreateBlank(typeof(AccountLoadMainController), "masterAccountLoadMain")).gameObject;
        }
    }
}
