// The story and lottery scenes' prefab parts that their prefab files hold (those files do not exist): the tutorial block's
// controller, the talk window's speaker name texts, the character icons' own images, the particle animations' particles,
// the flash clips' players, the sprite registry's single prefabs, the lottery's page event and the draw popup's amounts.
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GameScene = CationGameController.GameScene;

namespace Player
{
    public static class StoryLotteryScenes
    {
        // Called from Scenes.Build.
        public static void Build(GameScene s, Component main)
        {
            if (main is Lottery lottery)
            {
                var scroll = Field<UnityEngine.UI.Extensions.HorizontalScrollSnap>(lottery, "bannerScroll");
                scroll.OnSelectionPageChangedEvent.AddListener(lottery.OnChangeBanner);
                DrawPopup(Field<KTUIYesNo>(lottery, "lotteryBuyPopup"));
            }
            else if (main is LotteryResult result)
            {
                DrawPopup(Field<KTUIYesNo>(result, "lotteryBuyPopup"));
            }
        }

        // The registry's single prefabs are assets (their copies show, as Unity's copies of a prefab do), not hidden scene objects.
        public static void Registry(SpriteCorrecter r)
        {
            foreach (var f in typeof(SpriteCorrecter).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var go = f.GetValue(r) is Component c ? c.gameObject : f.GetValue(r) as GameObject;
                if (go == null || go.transform.parent != r.transform) continue;
                f.SetValue(r, EngineHost.CreateBlank(f.FieldType, f.Name));
                Object.DestroyImmediate(go);
            }
        }

        // Runs when a script on a placeholder got its fields filled (as Prefabs.Fill).
        public static void Fill(Component c)
        {
            // A character icon is a UI image itself (its img is its own Image, not a child's).
            if (c is CardCharaIcon icon)
            {
                if (icon.img != null && icon.img.gameObject.isPlaceholder && icon.img.transform.parent == icon.transform) Object.DestroyImmediate(icon.img.gameObject);
                icon.img = icon.GetComponent<Image>();
            }
            // The tutorial block prefab holds its controller (an asset: it wakes in its copies).
            if (c is KTUIRoot ui)
            {
                if (ui.tutorialBlockObject != null && ui.tutorialBlockObject.transform.parent == ui.transform) Object.DestroyImmediate(ui.tutorialBlockObject);
                ui.tutorialBlockObject = ((Component)EngineHost.CreateBlank(typeof(TutorialBlockController), "tutorialBlockObject")).gameObject;
            }
            // A flash prefab holds its clip with a controller that plays it when it shows (autoPlay).
            if (c is FTRuntime.SwfClip clip) clip.GetComponent<FTRuntime.SwfClipController>();
            // A particle animation plays the particle system of its first child.
            if (c is ParticleAnime anime && anime.transform.childCount == 0)
                EngineHost.CreatePlaceholderChild(anime.gameObject, "Particle").AddComponent<ParticleSystem>();
            // The talk window's speaker names.
            if (c is TalkController talk)
                foreach (var name in new[] { talk.nameL, talk.nameM, talk.nameR })
                    if (name != null) Text(name, "nametext");
        }

        // The draw popup: the balance before and after, each with the currency's icon.
        static void DrawPopup(KTUIYesNo popup)
        {
            if (popup == null) return;
            foreach (var side in new[] { "Prev", "After" })
            {
                Text(popup.gameObject, "Koban" + side + "Text");
                EngineHost.CreatePlaceholderChild(EngineHost.CreatePlaceholderChild(popup.gameObject, side + "KobanContainer"), "KobanIcon").AddComponent<Image>();
            }
        }

        static TextMeshProUGUI Text(GameObject parent, string name)
        {
            return EngineHost.CreatePlaceholderChild(parent, name).AddComponent<TextMeshProUGUI>();
        }

        static T Field<T>(Component c, string name) where T : class
        {
            return c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(c) as T;
        }
    }
}
