// The start program's scene data for the Village scene (loaded beside Home): the UI under its canvas, the prefabs, and
// the buttons by the names Village.OnPushButton reads.
using UnityEngine;

namespace Player
{
    public static class VillageScene
    {
        public static void Build(Village v)
        {
            var canvas = Get<GameObject>(v, "canvas").transform;
            foreach (var n in new[] { "villageLevelText", "backgroundOption", "institutionOption",
                "singleAvatarOption", "multiAvatarOption", "fullScreenButton", "buildingOption", "resource", "menu", "back", "title", "transition" })
                Under(Get<Object>(v, n), canvas);
            // the builders sit in the resource panel, Home in the menu: another player's village hides both
            foreach (var n in new[] { "builderText", "addBuilder" }) Under(Get<Object>(v, n), Get<GameObject>(v, "resource").transform);
            // the resource panel slides out by its toggle and shows the player's counts (the left bar, as the top bar's)
            var panel = Get<GameObject>(v, "resource").AddComponent<VillageResource>();
            var left = GameObject.CreatePlaceholder("LeftBar").AddComponent<LeftBar>();
            left.transform.SetParent(panel.transform, false);
            Set(panel, "leftBar", left);
            HomeScene.Counters(left);
            Button(panel.transform, "ResourceToggle", panel.gameObject);
            Under(Get<Object>(v, "homeButton"), Get<GameObject>(v, "menu").transform);
            var map = Get<Transform>(v, "villageParent");
            foreach (var n in new[] { "backgroundSky", "buildingParent", "grid" }) Under(Get<Object>(v, n), map);
            Under(Get<Object>(v, "backgroundContent"), Get<GameObject>(v, "backgroundOption").transform);
            Under(Get<Object>(v, "buildingOptionContent"), Get<GameObject>(v, "institutionOption").transform);
            AsButton(Get<GameObject>(v, "homeButton"), "Home", v.gameObject);
            AsButton(Get<GameObject>(v, "addBuilder"), "AddBuilder", v.gameObject);
            AsButton(Get<GameObject>(v, "back"), "Back", v.gameObject);
            var menu = Get<GameObject>(v, "menu").transform;
            foreach (var n in new[] { "InstitutionButton", "BackgroundButton", "DisplayButton", "CollectButton", "Help" }) Button(menu, n, v.gameObject);
            var inst = Get<GameObject>(v, "institutionOption").transform;
            foreach (var n in new[] { "InstitutionClose", "InstitutionAvatar", "ResetButton" }) Button(inst, n, v.gameObject);
            var bg = Get<GameObject>(v, "backgroundOption").transform;
            foreach (var n in new[] { "BackgroundClose", "BackgroundDecide" }) Button(bg, n, v.gameObject);
            // panels the buttons open start closed
            foreach (var n in new[] { "backgroundOption", "institutionOption", "singleAvatarOption", "multiAvatarOption", "fullScreenButton", "back" })
                Get<GameObject>(v, n).SetActive(false);
            var option = Get<BuildingOption>(v, "buildingOption");
            AsButton(Get<GameObject>(option, "upgradeButton"), "Upgrade", option.gameObject);
            AsButton(Get<GameObject>(option, "decideButton"), "Decide", option.gameObject);
            // Upgrade and Hide sit in the edit part, which another player's village hides
            var edit = Get<GameObject>(option, "edit").transform;
            Under(Get<Object>(option, "upgradeButton"), edit);
            Button(edit, "Hide", option.gameObject);
            Button(option.transform, "Close", option.gameObject);
            option.gameObject.SetActive(false);
            // the building prefabs (project assets): a building is a button by its own name, its script takes the taps
            Prefab(v, "buildingPrefab", null);
            Prefab(v, "resourceBuildingPrefab", typeof(ResourceBuilding));
            Prefab(v, "spaBuildingPrefab", typeof(SpaBuilding));
            // a construction site: a tap opens its popup (finish now for koban, stop)
            var site = GameObject.CreatePlaceholder("Builder", true);
            var builder = site.AddComponent<Builder>();
            site.AddComponent<KTUIButton>().messageReciever = site;
            var popup = Get<BuilderPopup>(builder, "builderPopupPrefab");
            foreach (var n in new[] { "Finish", "Stop" }) Button(popup.transform, n, popup.gameObject);
            Set(v, "builderPrefab", site);
            // the build palette: a group a building type (Institution_<type>), a tile a building or a free slot
            var group = Asset<BuildingStillGroup>("Institution");
            var still = Asset<BuildingStill>("BuildingStill");
            still.gameObject.AddComponent<KTUIButton>().messageReciever = still.gameObject;
            Set(group, "buildingStillPrefab", still);
            var slot = GameObject.CreatePlaceholder("EmptyStill", true);
            Child(slot.transform, "AddSlot").AddComponent<KTUIButton>();
            Set(group, "emptyStillPrefab", slot);
            Get<KTUIButton>(group, "editButton").name = "Edit";
            Set(v, "buildingStillGroupPrefab", group);
            // a background tile: its name, the same name on its "Selected" look, its preview
            var bs = GameObject.CreatePlaceholder("BackgroundStill", true);
            bs.AddComponent<KTUIButton>();
            var toggle = bs.AddComponent<KTUIToggle>();
            Child(bs.transform, "Name").AddComponent<TMPro.TextMeshProUGUI>();
            var selected = Child(bs.transform, "Selected");
            Child(selected.transform, "Name").AddComponent<TMPro.TextMeshProUGUI>();
            selected.SetActive(false);
            Set(toggle, "m_selected", selected);
            Set(v, "backgroundStill", bs);
            Get<Transform>(v, "backgroundContent").gameObject.AddComponent<KTUIToggleGroup>();
            // an avatar tile: a toggle in its list's group, its own button (a building's option lists a type's avatars)
            var avatar = Asset<AvatarStill>("AvatarStill");
            avatar.gameObject.AddComponent<KTUIToggle>();
            avatar.gameObject.AddComponent<KTUIButton>().messageReciever = avatar.gameObject;
            Set(v, "avatarStillPrefab", avatar);
            Set(option, "avatarStillPrefab", avatar);
            Get<Transform>(option, "avatarContent").gameObject.AddComponent<KTUIToggleGroup>();
        }

        static GameObject Child(Transform parent, string name)
        {
            var go = GameObject.CreatePlaceholder(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        static T Asset<T>(string name) where T : Component => GameObject.CreatePlaceholder(name, true).AddComponent<T>();

        // Points a prefab field at a project asset instead of the blank scene child the filling gave it.
        static void Set(object o, string field, Object asset)
        {
            var f = o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var old = f.GetValue(o) as Object;
            if (old != null) Object.DestroyImmediate(old is Component c ? c.gameObject : old);
            f.SetValue(o, asset);
        }

        static void Prefab(Village v, string field, System.Type kind)
        {
            var f = typeof(Village).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (f.GetValue(v) is GameObject blank) Object.DestroyImmediate(blank);
            var go = GameObject.CreatePlaceholder("Building", true);
            if (kind != null) go.AddComponent(kind);
            var drag = Get<BuildingDrag>(go.AddComponent<Building>(), "buildingDrag");
            // the move handle ("Selected", shown while the building is moved; a tap on it puts it away)
            drag.name = "Selected";
            drag.gameObject.AddComponent<KTUIButton>().messageReciever = drag.gameObject;
            drag.gameObject.SetActive(false);
            var button = go.AddComponent<KTUIButton>();
            button.messageReciever = go;
            // it doesn't sink when pressed (its release would put it back where a drag started); its move handle carries
            // it, the handle's four base tiles show each cell under it free or taken
            button.isDepressedOnPush = false;
            var tiles = new SpriteRenderer[4];
            for (int i = 0; i < 4; i++) tiles[i] = Child(drag.transform, "Base_" + i).AddComponent<SpriteRenderer>();
            Field(drag, "baseImage").SetValue(drag, tiles);
            Field(drag, "target").SetValue(drag, go.transform);
            f.SetValue(v, go);
        }

        static void Under(Object o, Transform parent)
        {
            var t = o is GameObject g ? g.transform : ((Component)o).transform;
            t.SetParent(parent, false);
        }

        static void Button(Transform parent, string name, GameObject receiver)
        {
            var go = GameObject.CreatePlaceholder(name);
            go.transform.SetParent(parent, false);
            go.AddComponent<KTUIButton>().messageReciever = receiver;
        }

        static void AsButton(GameObject go, string name, GameObject receiver)
        {
            go.name = name;
            go.AddComponent<KTUIButton>().messageReciever = receiver;
        }

        static System.Reflection.FieldInfo Field(object o, string name)
            => o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

        static T Get<T>(object o, string name) where T : class => (T)Field(o, name).GetValue(o);
    }
}
