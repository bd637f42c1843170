/*
 * Fills the Wiring tables for the views and the prefabs loaded by name, then registers each prefab
 * under its path. One prefab is made per UIType member, named "View/" plus the member, carrying
 * the type of the same name, and a few more are added by hand. Register must run before any scene
 * or prefab is composed, since Compose reads these tables. Stack exposes ContextManager's private
 * list of contexts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

// The view prefabs ("View/<UIType>") and the other prefabs that src/ loads by name.
public static class Views
{
    public static void Register()
    {
        Wiring.Extra["HomeView.gameItemPrefab"] = new[] { typeof(GameProgressInfo), typeof(Button), typeof(Image) };
        Wiring.Extra["GameProgressInfo.sectionCupItemPrefb"] = new[] { typeof(SectionCupItem) };
        Wiring.Extra["LevelSelectView.levelItemPrefab"] = new[] { typeof(Button) };
        // "Text:Text" makes a child named Text carrying a Text component, while "done" and "lock"
        // stay bare children.
        Wiring.Children["LevelSelectView.levelItemPrefab"] = new[] { "Text:Text", "done", "lock" };
        Wiring.Extra["LanguageSettingView.languageItemPrefab"] = new[] { typeof(Button) };
        Wiring.Children["LanguageSettingView.languageItemPrefab"] = new[] { "Text:Text", "selected" };
        Wiring.Extra["ShopView.shopItemPrefab"] = new[] { typeof(ShopItem), typeof(Animator) };
        Wiring.Extra["ShopView.videoItem"] = new[] { typeof(ShopVideoADItem), typeof(VideoADButton), typeof(Animator) };
        Wiring.Children["ShopView.videoItem"] = new[] { "video:StatuImage,Image" };
        Wiring.Extra["SectionSelectView.sectionPrefab"] = new[] { typeof(Button), typeof(Image), typeof(Animator) };
        // "!lock" is built switched off, and "imgBadge/Image" reuses the imgBadge child made by
        // the entry before it.
        Wiring.Children["SectionSelectView.sectionPrefab"] = new[] { "name:Text", "progress:Text", "imgBadge:Animator", "imgBadge/Image", "mask", "!lock:Image", "unlock/Text:Text", "Image_lastPlay" };
        Wiring.Children["LevelSettleMentView.btnWatchVideo"] = new[] { "btnVideo:Button" };
        Wiring.Extra["LevelSettleMentView.btnNoThanks"] = new[] { typeof(Button) };
        Wiring.Extra["LevelSettleMentView.btnOk"] = new[] { typeof(Button) };
        Wiring.Extra["LevelSettleMentView.goldPanel"] = new[] { typeof(Image) };
        // Keyed by type name, so any composed StatuImage also gets an Image.
        Wiring.Extra["StatuImage"] = new[] { typeof(Image) };
        // the coins that fly to the counter
        foreach (var panel in new[] { "panelLevel1", "panelLevel2", "panelLevel3" })
            Wiring.Children["FlyPanelController." + panel] = new[] { "coin1", "coin2", "coin3" };
        Wiring.Extra["VideoADButton.videoButton"] = new[] { typeof(Image) };
        Wiring.Extra["VideoADButton.txtFreeHint"] = new[] { typeof(UnityEngine.UI.Extensions.NicerOutline) };

        // the section list's toggle bar: both toggles in its group, wired to the view's handler, the
        // standard one carrying the name it has in the scene
        Wiring.Hooks["SectionSelectView"] = c =>
        {
            var group = c.transform.Find("toggleGroup");
            foreach (var toggle in new[] { "toggleNormal", "toggleExtend" }.Select(n => c.transform.Find(n).GetComponent<Toggle>()))
            {
                // worldPositionStays is false, so each toggle keeps its local layout under the
                // group.
                toggle.transform.SetParent(group, false);
                toggle.group = group.GetComponent<ToggleGroup>();
                toggle.onValueChanged.AddListener(((SectionSelectView)c).onToggleValueChanged);
            }
            // The rename must follow the loop, because the loop looks the toggle up by its old
            // name.
            group.Find("toggleNormal").name = "ToggleStandard";
        };
        // the results screen's share card, with the parts ShareManager finds by path
        var card = EngineHost.CreatePrefab("FacebookShareView");
        foreach (var part in new[] { "Camera:Camera", "Canvas/Image/txtGameName:Text", "Canvas/Image/txtDiff:Text" })
            Wiring.Child(card, part);
        EngineHost.RegisterPrefab("View/FacebookShareView", card);

        foreach (UIType type in Enum.GetValues(typeof(UIType)))
        {
            // FindType throws if a member's name matches no type, which stops registration.
            Register("View/" + type, Host.FindType(type.ToString()));
        }
        Register("View/ShopLoadingView", typeof(ShopLoadingView));
        Register("View/ShopMessageView", typeof(ShopMessageView));
        Register("View/Reporter", typeof(Reporter));
        Register("Prefabs/FlyPanel", typeof(FlyPanelController), typeof(Canvas));
        Register("Prefabs/FlyLevelsPanel", typeof(FlyPanelController), typeof(Canvas));
    }

    static void Register(string path, params Type[] components)
    {
        // AnimateView's Awake reads the Animator from its own object, so each animated view gets
        // one.
        if (typeof(AnimateView).IsAssignableFrom(components[0]))
            components = components.Concat(new[] { typeof(Animator) }).ToArray();
        // The prefab is named after the part past the first slash: "Prefabs/FlyPanel" becomes
        // "FlyPanel".
        EngineHost.RegisterPrefab(path, Wiring.Prefab(path.Substring(path.IndexOf('/') + 1), components));
    }

    // The context stack, bottom first.
    public static List<BaseContext> Stack()
    {
        // If ContextManager has no private instance field named "contexts", field is null and the
        // next line throws.
        var field = typeof(ContextManager).GetField("contexts", BindingFlags.Instance | BindingFlags.NonPublic);
        return (List<BaseContext>)field.GetValue(ContextManager.Instance);
    }
}
