// The start program's scene data for the profile, friends, rankings and reports (and the dialogs they open): the buttons
// by the names OnPushButton reads, which Unity's scene and prefab files hold.
using System.Linq;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Wires the social screens' placeholder objects: Register adds the ReportMain scene builder,
    /// Build handles Profile, Friend and CationRankingController, and Fill handles FriendListEntry
    /// and KTUITextEditDialog. Private fields are read and written by reflection through Field and
    /// Set.
    /// </summary>
    public static class SocialScenes
    {
        // The battle reports' Unity scene (GameScene.ReportMain: nothing in the menus opens it, only the debug start).
        public static void Register()
        {
            EngineHost.RegisterScene("ReportMain", () =>
            {
                var main = GameObject.CreatePlaceholder("ReportMainController").AddComponent<ReportMainController>();
                Button(main.transform, "Back");
                var list = main.reportList;
                // The old banner's object is held here so it can be destroyed only after the new
                // row prefab has taken its place in the list.
                var blank = list.masterBanner.gameObject;
                var row = GameObject.CreatePlaceholder("ReportBanner", true).AddComponent<ReportBannerController>();
                // Each row button sends its message to the row, so a tap on Protect, Public or
                // BattlePlay reaches ReportBannerController rather than the main controller.
                foreach (var n in new[] { "Protect", "Public", "BattlePlay" }) Button(row.transform, n).GetComponent<KTUIButton>().messageReciever = row.gameObject;
                // deleteImg is already on the row; it only gets the name the row reads and the row
                // as receiver.
                row.deleteImg.name = "Delete";
                row.deleteImg.messageReciever = row.gameObject;
                list.masterBanner = row;
                Object.DestroyImmediate(blank);
            });
        }

        public static void Build(Component main)
        {
            // A Friend or a ranking controller is built first, and the method then returns at the
            // Profile check unless the same component is also a Profile.
            if (main is Friend f) BuildFriend(f);
            if (main is CationRankingController r) BuildRanking(r);
            if (main is not global::Profile p) return;
            var t = p.transform;
            // Each pair maps a private field to its button name. Field casts the value to
            // Component, so each field must hold a Component; a null value throws at .gameObject.
            foreach (var (field, name) in new[] { ("nameEditButton", "LeaderNameEdit"), ("introEditButton", "IntroEdit"), ("titleEditButton", "TitleEdit"),
                ("followButton", "FollowButton"), ("unfollowButton", "UnfollowButton"), ("followerRemoveButton", "RemoveFollowerButton"), ("villageButton", "GoVillageButton") })
                Field<Component>(p, field).gameObject.name = name;
            // changeHelperButton holds a GameObject, not a Component. AsButton adds a KTUIButton
            // only when none is there, so a second pass does not stack buttons.
            AsButton(Field<GameObject>(p, "changeHelperButton"), "ChangeSupport");
            Button(Field<Component>(p, "helperCardFace").transform, "CardFaceLarge");
            Button(p.playerProfileCard.transform, "RankingButton");
            Button(p.rankingProfileCard.transform, "PlayerInfoButton");
            // The ranking card starts hidden; only the player card shows at first.
            p.rankingProfileCard.SetActive(false);
            // the ranking card is a prefab (an asset the scene points at), with its button
            var blank = p.masterProfileRankingItem.gameObject;
            // A prefab placeholder (the true argument) replaces the scene's item, and the old
            // object is destroyed on the next line, after the field no longer points at it.
            p.masterProfileRankingItem = GameObject.CreatePlaceholder("ProfileRankingItem", true).AddComponent<ProfileRankingItem>();
            Object.DestroyImmediate(blank);
            // The RankingList button messages the ranking item prefab, so each copy answers its
            // own tap.
            Button(p.masterProfileRankingItem.transform, "RankingList").GetComponent<KTUIButton>().messageReciever = p.masterProfileRankingItem.gameObject;
            HomeScene.Bars(t);
        }

        // The friends screen: tabs and tools (before the list in the tree: a row's buttons take the taps of their names),
        // the not-found message in its own frame, the list's row prefab.
        static void BuildFriend(Friend f)
        {
            var t = f.transform;
            // Each new button is moved to index 0 in turn, so the final order is reversed.
            // FollowButton ends first and ClearButton seventh, all ahead of the existing children,
            // including the list.
            foreach (var n in new[] { "ClearButton", "SearchInput", "SortButton", "FilterButton", "SearchButton", "FollowerButton", "FollowButton" })
                Button(t, n).transform.SetSiblingIndex(0);
            var msg = Field<GameObject>(f, "notFoundMsg");
            var frame = GameObject.CreatePlaceholder("NotFound");
            frame.transform.SetParent(t, false);
            // The message keeps its local position under the new NotFound frame because
            // worldPositionStays is false.
            msg.transform.SetParent(frame.transform, false);
            var list = Field<KTUIScrollList>(f, "friendList");
            var blank = Field<GameObject>(list, "listItemTemplate");
            var row = GameObject.CreatePlaceholder("FriendListEntry", true);
            row.AddComponent<FriendListEntry>();
            // The private template is written through typeof(KTUIScrollList), so the field is
            // looked up on that class itself, not on the list's runtime type.
            typeof(KTUIScrollList).GetField("listItemTemplate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(list, row);
            // The old template may be absent; it is destroyed only when one was read.
            if (blank != null) Object.DestroyImmediate(blank);
            FriendDialogs(f);
            HomeScene.Bars(t);
        }

        // The filter and sort window prefabs: auto-toggling buttons for the filter's categories, a button per sort category
        // (its name is the category's) with a "Selected" mark, the order buttons; the last four categories are the friend ones.
        static void FriendDialogs(Friend f)
        {
            var filter = (FriendFilterDialog)EngineHost.CreateBlank(typeof(FriendFilterDialog), "FriendFilterDialog");
            var others = Field<GameObject>(filter, "othersCategory").transform;
            // Each tuple gives a field, a name prefix and a count. For example, ("jobButtons",
            // "Job_", 10) yields toggles Job_0 through Job_9.
            foreach (var (field, key, n) in new[] { ("rarityButtons", "Rarity_", 5), ("propertyButtons", "Property_", 5), ("milTypeButtons", "Military_", 3),
                ("jobButtons", "Job_", 10), ("miscButtons", "", 4) })
            {
                // Toggles already in the field are destroyed first, and a null array counts as
                // empty.
                foreach (var old in Field<KTUIToggle[]>(filter, field) ?? new KTUIToggle[0]) if (old != null) Object.DestroyImmediate(old.gameObject);
                // The misc entry has no prefix, so its four fixed names are used and its count is
                // not read.
                var names = key != "" ? Enumerable.Range(0, n).Select(i => key + i) : new[] { "FriendOnly", "FollowOnly", "FollowerOnly", "FavouriteOnly" };
                // Prefixed toggles go straight under the dialog; the misc ones go under
                // othersCategory.
                Set(filter, field, names.Select(name => Toggle(filter.gameObject, key != "" ? filter.transform : others, name)).ToArray());
            }
            foreach (var n in new[] { "SelectAll", "ClearAll", "FriendFilterYes", "No" }) Button(filter.transform, n).GetComponent<KTUIButton>().messageReciever = filter.gameObject;
            Replace(f, "filterDialogTemplate", filter);
            var sort = (FriendSortDialog)EngineHost.CreateBlank(typeof(FriendSortDialog), "FriendSortDialog");
            GameObject Marked(string name)
            {
                var b = Button(sort.transform, name);
                b.GetComponent<KTUIButton>().messageReciever = sort.gameObject;
                var mark = GameObject.CreatePlaceholder("Selected", true);
                mark.transform.SetParent(b.transform, false);
                return mark;
            }
            // One marked button is made per SortCategory name, in declaration order. The array
            // holds the Selected marks, not the buttons.
            var marks = System.Enum.GetNames(typeof(FriendSortDialog.SortCategory)).Select(Marked).ToArray();
            Set(sort, "selectedCategoryButtons", marks);
            // From the eighth category name on, the buttons themselves (each mark's parent) become
            // friendCategoryButtons.
            Set(sort, "friendCategoryButtons", marks.Skip(7).Select(m => m.transform.parent.gameObject).ToArray());
            // The order buttons are built the same way as the category buttons, with their own
            // Selected marks.
            Set(sort, "selectedOrderingButtons", new[] { Marked("Ascending"), Marked("Descending") });
            foreach (var n in new[] { "Yes", "No" }) Button(sort.transform, n).GetComponent<KTUIButton>().messageReciever = sort.gameObject;
            Replace(f, "sortDialogTemplate", sort);
        }

        static KTUIToggle Toggle(GameObject window, Transform parent, string name)
        {
            var go = GameObject.CreatePlaceholder(name, true);
            go.transform.SetParent(parent, false);
            go.AddComponent<KTUIButton>().messageReciever = window;
            var t = go.AddComponent<ZENNEDEXToggle>();
            // The group the new toggle comes with is detached, and its object is destroyed when
            // present, leaving the toggle in no group.
            var blank = t.Group;
            t.Group = null;
            if (blank != null) Object.DestroyImmediate(blank.gameObject);
            return t;
        }

        static void Replace(Component c, string field, Component prefab)
        {
            // The old value is read before Set overwrites it, so its whole GameObject can be
            // destroyed afterwards.
            var blank = Field<Component>(c, field);
            Set(c, field, prefab);
            if (blank != null) Object.DestroyImmediate(blank.gameObject);
        }

        /// <summary>
        /// The field is looked up by name on the object's runtime type, public or not. An unknown
        /// name gives a null FieldInfo, and SetValue then throws.
        /// </summary>
        static void Set(object o, string name, object value) => o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(o, value);

        // The rankings: the pager's buttons by their names, ToPlayer, the row prefab (a tap opens the row's profile).
        static void BuildRanking(CationRankingController r)
        {
            r.leftBtn.name = "Left";
            r.rightBtn.name = "Right";
            r.leftMostBtn.name = "LeftMost";
            Button(r.transform, "ToPlayer");
            var blank = r.masterRankingItem.gameObject;
            r.masterRankingItem = GameObject.CreatePlaceholder("RankingItem", true).AddComponent<RankingItemController>();
            // The row itself is the button and its own receiver, so a tap goes to that row's
            // RankingItemController.
            r.masterRankingItem.gameObject.AddComponent<KTUIButton>().messageReciever = r.masterRankingItem.gameObject;
            Object.DestroyImmediate(blank);
            HomeScene.Bars(r.transform);
        }

        // The text edit dialog prefab: its button template holds its label (the dialog names each copy by its config).
        public static void Fill(Component c)
        {
            if (c is FriendListEntry e)
            {
                e.gameObject.AddComponent<KTUIButton>().messageReciever = e.gameObject;   // the row is "Player"
                foreach (var (field, name) in new[] { ("followButton", "FollowButton"), ("unfollowButton", "UnfollowButton"),
                    ("followerRemoveButton", "FollowerRemoveButton"), ("favoriteButton", "FavoriteButton") })
                {
                    var go = Field<GameObject>(e, field);
                    go.name = name;
                    go.AddComponent<KTUIButton>().messageReciever = e.gameObject;
                }
                // helperFaceContainer holds a Transform; its GameObject is renamed and made a
                // button that reports to the row.
                var face = Field<Transform>(e, "helperFaceContainer").gameObject;
                face.name = "CardFaceContainer";
                face.AddComponent<KTUIButton>().messageReciever = e.gameObject;
                // The return keeps an entry from reaching the dialog check below.
                return;
            }
            if (c is not KTUITextEditDialog d) return;
            var tpl = Field<GameObject>(d, "buttonTemplate");
            // Taps on any copy of the template go to the dialog.
            tpl.AddComponent<KTUIButton>().messageReciever = d.gameObject;
            var label = GameObject.CreatePlaceholder("Label");
            label.transform.SetParent(tpl.transform, false);
            label.AddComponent<LocalizationResponder>();
            // The template itself stays hidden; the copies carry the Label child with its
            // LocalizationResponder.
            tpl.SetActive(false);
        }

        static GameObject Button(Transform parent, string name)
        {
            // Unlike the prefab placeholders made with true, these use the one-argument
            // CreatePlaceholder. messageReciever is left unset, so callers set it on the returned
            // object where a receiver is needed.
            var go = GameObject.CreatePlaceholder(name);
            go.transform.SetParent(parent, false);
            go.AddComponent<KTUIButton>();
            return go;
        }

        static void AsButton(GameObject go, string name)
        {
            go.name = name;
            if (go.GetComponents<KTUIButton>().Length == 0) go.AddComponent<KTUIButton>();
        }

        /// <summary>
        /// The value is cast to T, so a field of another type throws InvalidCastException, while a
        /// null value comes back as null for a reference T.
        /// </summary>
        static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(o);
    }
}
