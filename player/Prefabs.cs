// What the game's window prefabs hold beyond their scripts' fields (Unity's part: prefab data): the buttons each window's
// OnPushButton answers, under the names it reads, and the toggle groups. Runs when a window script is added to a placeholder.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Each entry maps a window script's exact type to steps in the notation above. Fill carries
    /// them out and Describe reads the on/off state back. ShopScenes.Register writes its shop
    /// windows into this same dictionary, so this table is not the whole list.
    /// </summary>
    public static class Prefabs
    {
        // "Name": a new button in the window; "parent/Name": a new button in the object of field parent; "field=Name": the
        // field's object is the button Name; "-name": the prefab has no such object; "~a,b,...": these toggles form one group;
        // "*field": the scene points the field at a prefab (the script instantiates it).
        public static readonly Dictionary<Type, string[]> s_windows = new Dictionary<Type, string[]>
        {
            [typeof(CationMenu)] = new[] { "Back", "BtnNotice", "BtnPresent", "BtnMission", "BtnProfile", "BtnFriend", "BtnReport", "BtnItem",
                "BtnShop", "BtnOugi", "BtnCollection", "BtnOption", "BtnHelp", "BtnFAQ", "BtnEnquiry", "BtnHomePage", "BtnTitle", "Top" },
            [typeof(ReturnToTopConfirmController)] = new[] { "Yes=Decide", "No=Cancel" },
            [typeof(PrevRankingController)] = new[] { "Yes=Decide", "No=Cancel" },
            [typeof(HelperRewardController)] = new[] { "Close", "Profile", "*masterRewardEntry" },
            [typeof(OptionController)] = new[] { "Close", "Reset", "CacheClear",
                "battleReplayOn=BattleReplayOn", "battleReplayOff=BattleReplayOff", "~BattleReplayOn,BattleReplayOff",
                "battleOugiReplayOn=BattleOugiShowOn", "battleOugiReplayOff=BattleOugiShowOff", "~BattleOugiShowOn,BattleOugiShowOff",
                "battleSkillDescriptionReplayOn=BattleSkillDescriptionShowOn", "battleSkillDescriptionReplayOff=BattleSkillDescriptionShowOff",
                "~BattleSkillDescriptionShowOn,BattleSkillDescriptionShowOff",
                "messageAutoOn=AutoMessageOn", "messageAutoOff=AutoMessageOff", "~AutoMessageOn,AutoMessageOff",
                "messageSpeed0=MessageSpeed_0", "messageSpeed1=MessageSpeed_1", "messageSpeed2=MessageSpeed_2", "~MessageSpeed_0,MessageSpeed_1,MessageSpeed_2",
                "autoProtectKiwamiOn=AutoProtectKiwamiOn", "autoProtectKiwamiOff=AutoProtectKiwamiOff", "~AutoProtectKiwamiOn,AutoProtectKiwamiOff",
                "autoProtectKiramekiOn=AutoProtectKiramekiOn", "autoProtectKiramekiOff=AutoProtectKiramekiOff", "~AutoProtectKiramekiOn,AutoProtectKiramekiOff",
                "showAnnouncementOn=ShowAnnouncementOn", "showAnnouncementOff=ShowAnnouncementOff", "~ShowAnnouncementOn,ShowAnnouncementOff",
                "helperRewardOn=HelperRewardOn", "helperRewardOff=HelperRewardOff", "~HelperRewardOn,HelperRewardOff",
                "riceNotifyOn=RiceNotifyOn", "riceNotifyOff=RiceNotifyOff", "~RiceNotifyOn,RiceNotifyOff",
                "japanese=Japanese", "traditionalChinese=TraditionalChinese", "~Japanese,TraditionalChinese" },
            [typeof(WebViewWindow)] = new[] { "soloCancel/Cancel", "agreementBtns/Agree", "agreementBtns/Cancel", "-agreementBtns" },
            [typeof(LanguageSelectPopup)] = new[] { "-Yes", "-No", "confirm=Confirm", "cancel=Cancel",
                "language[0]=Japanese", "language[1]=TraditionalChinese", "~Japanese,TraditionalChinese" },
            [typeof(LanguageConfirmPopup)] = new[] { "Terms" },
            [typeof(TitleMain)] = new[] { "*languageSelectPopup", "*languageConfirmPopup" },
            [typeof(KTUIInputText)] = new[] { "buttonDecide=Decide", "buttonPaste=Paste", "-Paste", "Cancel" },
            [typeof(TalkController)] = new[] { "TapWindow", "btnskip", "btnlog", "autoBtn=btnauto", "*masterSpeechLog" },
            [typeof(PlayerNameRegister)] = new[] { "EnterContainer/Confirm", "ConfirmContainer/Cancel", "ConfirmContainer/Yes", "-ConfirmContainer" },
            [typeof(StoryMain)] = new[] { "*PrefabPlayerNameRegist" },
            [typeof(TutorialBlockController)] = new[] { "*TalkDialog", "*PrefabLotteryRedraw" },
            [typeof(LotteryRedraw)] = new[] { "*PrefabCardFace", "RedrawContainer/RedrawYes", "RedrawContainer/RedrawNo", "RedrawConfirmContainer/RedrawConfirmYes",
                "RedrawConfirmContainer/RedrawConfirmNo", "ConfirmContainer/ConfirmYes", "ConfirmContainer/ConfirmNo", "-RedrawConfirmContainer", "-ConfirmContainer" },
            [typeof(Lottery)] = new[] { "Back", "drawOne=DrawOneButton", "drawTen=DrawTenButton", "featureCardContainer/FeatureCard", "DetailButton",
                "ReplayFeature", "drawThreeButton/TutorialDrawThreeButton", "-drawThreeButton", "*lotteryBuyPopup" },
            [typeof(LotteryResult)] = new[] { "continueButton=Continue", "tutorialScreenBlock=TutorialScreenBlock", "-TutorialScreenBlock", "command/Back",
                "againButton=Again", "*lotteryBuyPopup", "*lotteryStillPrefab" },
            [typeof(CardSplash)] = new[] { "button=Button", "-Button" },
        };

        /// <summary>
        /// Entries run in array order, and the order matters. A rename must come before a "-" or
        /// "~" entry that uses the new name. For example, KTUIInputText's "buttonPaste=Paste" turns
        /// the child into Paste, and only then can "-Paste" find and hide it. With the order
        /// reversed, "-Paste" would find nothing and do nothing.
        /// </summary>
        public static void Fill(Component c)
        {
            // The lookup uses the runtime type, so a subclass does not pick up its base class's
            // entries.
            if (!s_windows.TryGetValue(c.GetType(), out var entries)) return;
            Transform root = c.transform;
            foreach (var e in entries)
            {
                // A name with no matching child is skipped through the null-conditional, so the
                // prefab stays unchanged.
                if (e.StartsWith("-")) { Child(root, e.Substring(1))?.gameObject.SetActive(false); continue; }
                if (e.StartsWith("*")) { PointAtPrefab(c, e.Substring(1)); continue; }
                if (e.StartsWith("~")) { Group(root, e.Substring(1).Split(',')); continue; }
                // A '=' at index 0 does not count as a rename (eq > 0), and neither does a '/' at
                // index 0. When an entry has both '=' and '/', the '=' branch wins.
                int eq = e.IndexOf('='), sl = e.IndexOf('/');
                if (eq > 0)
                {
                    // The left side is compared literally with direct child names. "language[0]"
                    // therefore needs a child named exactly that, not an array element.
                    var t = Child(root, e.Substring(0, eq));
                    if (t == null) continue;
                    t.name = e.Substring(eq + 1);
                    var have = t.GetComponents<ZENNEDEXButton>();
                    // A button already on the object is kept, so no second button component is
                    // added; otherwise a KTUIButton is added.
                    var b = have.Length > 0 ? have[0] : t.gameObject.AddComponent<KTUIButton>();
                    // The receiver is set only when it is empty. A receiver that is already wired
                    // stays, and the rest route their taps to the window's own object.
                    if (b.messageReciever == null) b.messageReciever = c.gameObject;
                }
                else
                {
                    // With no slash, sl is -1, so the parent is the root and Substring(0) keeps
                    // the whole name. For example, "Back" becomes root/Back, while
                    // "soloCancel/Cancel" becomes soloCancel/Cancel.
                    var parent = sl > 0 ? Child(root, e.Substring(0, sl)) : root;
                    // A missing parent object means the button is not created at all.
                    if (parent == null) continue;
                    var go = EngineHost.CreatePlaceholderChild(parent.gameObject, e.Substring(sl + 1));
                    var b = go.AddComponent<KTUIButton>();
                    if (b.messageReciever == null) b.messageReciever = c.gameObject;   // below the filling's depth: the prefab's own wiring
                }
            }
        }

        // A button of a toggle group shows whether it is on (the prefab's selected frame), and so does a switch (a toggle button's
        // pushed frame, the Wrestle day toggle's tick).
        public static string Describe(Component c)
        {
            // Only button components are described; for anything else the result is null. The
            // three checks that follow are tried in order.
            if (!(c is ZENNEDEXButton || c is UnityEngine.UI.Button)) return null;
            var z = c.GetComponents<ZENNEDEXButton>();
            // A toggle-type ZENNEDEXButton reports its own flag, for example "[BattleReplayOn]
            // on".
            if (z.Length > 0 && z[0].type == ZENNEDEXButton.Type.Toggle) return "[" + c.name + "] " + (z[0].on ? "on" : "off");
            var r = c.GetComponentsInParent<CationWrestleRegistController>();
            // The Wrestle register toggle's state is taken from whether the registeredOn object is
            // active, not from the button itself.
            if (r.Length > 0 && r[0].registerToggle == c.gameObject) return "[" + c.name + "] " + (r[0].registeredOn.activeSelf ? "on" : "off");
            var t = c.GetComponents<KTUIToggle>();
            // A toggle is left out if it has no group or if its group sits directly under it. That
            // covers the blank per-toggle group that Group replaces, so only toggles moved into a
            // shared group report a state.
            if (t.Length == 0 || t[0].Group == null || t[0].Group.transform.parent == t[0].transform) return null;
            return "[" + c.name + "] " + (t[0].isOn ? "on" : "off");
        }

        static Transform Child(Transform root, string name)
        {
            // Only direct children are searched, and the first name match wins. Enumerating a
            // Transform includes inactive children, so hidden objects are still found.
            foreach (Transform t in root) if (t.name == name) return t;
            return null;
        }

        // One group for these toggles (the filling gave each its own blank one).
        static void Group(Transform root, string[] names)
        {
            // Each "~" entry creates its own new group object under the window root, not under any
            // single toggle.
            var group = EngineHost.CreatePlaceholderChild(root.gameObject, "ToggleGroup").AddComponent<KTUIToggleGroup>();
            foreach (var n in names)
            {
                // Names with no child, or a child without a KTUIToggle, are skipped.
                var toggle = Child(root, n)?.GetComponent<KTUIToggle>();
                if (toggle == null) continue;
                var blank = toggle.Group;
                toggle.Group = group;
                // The old group is destroyed only when it is a placeholder sitting directly under
                // this toggle. A group that another toggle already shares, or that lives
                // elsewhere, is left alone.
                if (blank != null && blank.gameObject.isPlaceholder && blank.transform.parent == toggle.transform) UnityEngine.Object.DestroyImmediate(blank.gameObject);
            }
        }

        // The scene's field names a prefab, not one of its own objects.
        static void PointAtPrefab(Component c, string field)
        {
            // An unknown field name leaves the window as it is.
            var f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f == null) return;
            // The current value may be a component, in which case its object is used, or a
            // GameObject. Unity's overloaded null check treats destroyed components as null here.
            var old = f.GetValue(c) is Component oc && oc != null ? oc.gameObject : f.GetValue(c) as GameObject;
            if (old != null && old.transform.parent == c.transform) UnityEngine.Object.DestroyImmediate(old);
            // The field ends up holding a blank of its declared type, named after the field, for
            // example "masterRewardEntry".
            f.SetValue(c, EngineHost.CreateBlank(f.FieldType, field));
        }
    }
}
