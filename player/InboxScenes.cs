// The start program's scene data for the present box, the missions and the item list: the buttons by the
// names OnPushButton reads, the tab objects, and the row and dialog prefabs (assets, not objects of the scene).
using System.Reflection;
using UnityEngine;
using GameScene = CationGameController.GameScene;

namespace Player
{
    /// <summary>
    /// Builds, through reflection on the scripts' private fields, the objects the present box,
    /// mission, item and reward scenes expect. Build works on a scene's main script, and Fill works
    /// on a script inside a prefab.
    /// </summary>
    public static class InboxScenes
    {
        // Called from Scenes.Build.
        public static void Build(GameScene s, Component main)
        {
            // The branches test main's type in order, and a main of none of these four types gets
            // nothing added.
            if (main is Present present)
            {
                var t = present.transform;
                // Named renames the existing claim-all object and adds a KTUIButton only if it
                // lacks one.
                Named(Field<KTUIButton>(present, "claimAllButton").gameObject, "ClaimAllButton");
                var sort = Button(t, "SortViewButton");
                // The sort label becomes a child of the new sort button, so it moves and shows
                // with it.
                Field<Component>(present, "uiSortViewLabel").transform.SetParent(sort.transform, false);
                Button(t, "FilterButton");
                // Each of these fields gets a blank asset in place of the child it pointed at.
                foreach (var f in new[] { "uiPresentEntryTemplate", "uiFilterDialog", "uiClaimConfirmDialog" }) Prefab(present, f);
            }
            else if (main is CationTask task)
            {
                var t = task.transform;
                var tabs = Field<GameObject[]>(task, "missionTabs");
                var names = new[] { "SDButton", "NButton", "DButton", "WButton", "LButton" };
                var selected = Field<GameObject[]>(task, "selectedTabs");
                var counts = Field<TMPro.TMP_Text[]>(task, "unclaimedCounts");
                var unclaimed = Field<UnityEngine.UI.Image[]>(task, "unclaimedBadges");
                var claimed = Field<UnityEngine.UI.Image[]>(task, "claimedBadges");
                // The loop runs over tabs.Length and uses the same i for names and for the other
                // four arrays, so each of them must be at least as long as missionTabs. With five
                // names, a sixth tab would throw IndexOutOfRangeException.
                for (int i = 0; i < tabs.Length; i++)
                {
                    Named(tabs[i], names[i]);
                    // Each tab holds its hidden selected mark and both badges, and the unclaimed
                    // counter sits on the unclaimed badge.
                    selected[i].transform.SetParent(tabs[i].transform, false);
                    selected[i].SetActive(false);
                    unclaimed[i].transform.SetParent(tabs[i].transform, false);
                    claimed[i].transform.SetParent(tabs[i].transform, false);
                    counts[i].transform.SetParent(unclaimed[i].transform, false);
                }
                var toggle = Button(t, "ToggleButton");
                var image = Field<GameObject>(task, "toggledButtonImage");
                image.transform.SetParent(toggle.transform, false);
                // The toggled image starts hidden under the toggle button.
                image.SetActive(false);
                Named(Field<KTUIButton>(task, "claimAllButton").gameObject, "ClaimAllButton");
                Prefab(task, "mission_prefab");
                Prefab(task, "rewardClaimDialog");
                HomeScene.Bars(t);
            }
            else if (main is ItemMain items)
            {
                var t = items.transform;
                var tabs = Field<KTUIButton[]>(items, "itemTabs");
                var selected = Field<GameObject[]>(items, "selectedTabs");
                var names = new[] { "ResourceButton", "TicketButton", "RecoverButton", "TrainerButton", "OthersButton" };
                for (int i = 0; i < tabs.Length; i++)
                {
                    tabs[i].name = names[i];
                    selected[i].transform.SetParent(tabs[i].transform, false);
                    // Only the first tab's mark starts shown, so ResourceButton is the selected
                    // tab at first.
                    selected[i].SetActive(i == 0);
                }
                // the row prefabs: a header with its label, an item row (ItemDesc and its Shop and Use buttons), a "none" row
                Object.DestroyImmediate(items.PrefabHeader);
                // The old prefab object is destroyed before the field is given a new placeholder,
                // so it is not left in the scene.
                items.PrefabHeader = GameObject.CreatePlaceholder("PrefabHeader", true);
                Label(items.PrefabHeader, "Text");
                Object.DestroyImmediate(items.PrefabItem);
                items.PrefabItem = GameObject.CreatePlaceholder("PrefabItem", true);
                var desc = items.PrefabItem.AddComponent<ItemDesc>();
                // RowName renames each copy of the row after its item when that copy starts.
                items.PrefabItem.AddComponent<RowName>();
                Named(Field<GameObject>(desc, "btnToShop"), "ShopBtn");
                Named(Field<GameObject>(desc, "btnUse"), "UseBtn");
                Field<GameObject>(desc, "PrefabBillingDialog").AddComponent<ShopFoodRecoverDialogController>();   // a food ticket's Use opens the recovery dialog
                Object.DestroyImmediate(items.PrefabItemNotAvailable);
                items.PrefabItemNotAvailable = GameObject.CreatePlaceholder("PrefabItemNotAvailable", true);
                HomeScene.Bars(t);
            }
            else if (main is CationRewardController reward)
            {
                // Each button's receiver is found by walking up from the reward object.
                foreach (var n in new[] { "ToPresent", "RankRewardButton", "StreakRewardButton", "OccupyRewardButton", "PlacementRewardButton", "FeaturedCardButton" })
                    Button(reward.transform, n);
                // the rows' reward faces (a season card among them), deeper than the placeholder filling goes
                Prefab(reward, "masterWrestleRewardItem");
                Prefab(reward, "masterWarRewardItem");
                // The drop lists are read from the new blank prefabs, so these calls must come
                // after the two above.
                Prefab(reward.masterWrestleRewardItem.dropList, "masterDrop");
                Prefab(reward.masterWarRewardItem.dropList, "masterDrop");
            }
        }

        // An item row's copy is named by its item once the list has filled it ("ITEM_7", "KOBAN_0"), so that a tap can name it.
        class RowName : MonoBehaviour
        {
            void Start()
            {
                var row = GetComponent<ItemDesc>();
                var f = BindingFlags.Instance | BindingFlags.NonPublic;
                // Both properties are private, so they are read through reflection, and their
                // values are joined with an underscore: rewardTypeEnum KOBAN with rewardId 0 gives
                // KOBAN_0.
                name = typeof(ItemDesc).GetProperty("rewardTypeEnum", f).GetValue(row) + "_" + typeof(ItemDesc).GetProperty("rewardId", f).GetValue(row);
            }
        }

        static void Label(GameObject parent, string name)
        {
            // The localization script sits beside the text it sets.
            var go = EngineHost.CreatePlaceholderChild(parent, name);
            go.AddComponent<TMPro.TextMeshProUGUI>();
            go.AddComponent<LocalizationResponder>();
        }

        // Runs when a script on a placeholder got its fields filled (as Prefabs.Fill).
        public static void Fill(Component c)
        {
            if (c is PresentFilterDialog filter)
            {
                // one selected mark for each of the nine filters, each on its button
                var names = new[] { "TypeOthers", "TypeGoron", "TypeNyapo", "TypeZeni", "TypeKoban", "TypeMiko", "TypeBusho", "ExpNone", "ExpHave" };
                // marks has one slot per name, nine in all. The old marks are destroyed and the
                // whole array is replaced, so its length no longer depends on what the field held.
                var marks = new UnityEngine.UI.Image[names.Length];
                var f = typeof(PresentFilterDialog).GetField("filterSelectedButtons", BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (var old in (UnityEngine.UI.Image[])f.GetValue(filter)) Object.DestroyImmediate(old.gameObject);
                for (int i = 0; i < names.Length; i++)
                    marks[i] = EngineHost.CreatePlaceholderChild(Button(c.transform, names[i]), "Selected").AddComponent<UnityEngine.UI.Image>();
                f.SetValue(filter, marks);
                // These three buttons get no selected mark.
                foreach (var n in new[] { "TypeAll", "ExpAll", "ConfirmButton" }) Button(c.transform, n);
            }
            else if (c is PresentConfirmDialog) Button(c.transform, "Close");
            else if (c is MissionClaimDialog)
            {
                Button(c.transform, "ToPresent");
                Button(c.transform, "Close");
            }
        }

        static GameObject Button(Transform parent, string name)
        {
            var go = EngineHost.CreatePlaceholderChild(parent.gameObject, name);
            var b = go.AddComponent<KTUIButton>();
            // A receiver is searched for only when the button has none yet.
            if (b.messageReciever == null) b.messageReciever = FindReceiver(parent);
            return go;
        }

        static GameObject FindReceiver(Transform t)
        {
            // The search starts at t itself and moves up through each parent. The first object
            // with any MonoBehaviour that has a public OnPushButton wins. Reaching the root
            // returns null, leaving the button without a receiver.
            for (; t != null; t = t.parent)
                foreach (var m in t.GetComponents<MonoBehaviour>())
                    if (m.GetType().GetMethod("OnPushButton") != null) return t.gameObject;
            return null;
        }

        static void Named(GameObject go, string name)
        {
            go.name = name;
            // Because the button is added only when missing, repeated calls never stack
            // KTUIButtons.
            if (go.GetComponents<KTUIButton>().Length == 0) go.AddComponent<KTUIButton>();
        }

        // The field names a prefab: a blank asset in place of the filled scene child.
        static void Prefab(Component c, string field)
        {
            var f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // The old value may be a component or a GameObject. A destroyed component equals null
            // under Unity's comparison, and the as-cast then gives null too.
            var old = f.GetValue(c) is Component oc && oc != null ? oc.gameObject : f.GetValue(c) as GameObject;
            // Only a direct child of c is destroyed. Any other object, such as an asset, is kept,
            // and only the field stops pointing at it.
            if (old != null && old.transform.parent == c.transform) Object.DestroyImmediate(old);
            // The blank has the field's declared type and takes the field's name.
            f.SetValue(c, EngineHost.CreateBlank(f.FieldType, field));
        }

        static T Field<T>(Component c, string name) where T : class
        {
            // The as-cast gives null rather than throwing when the value is of another type.
            return c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(c) as T;
        }
    }
}
