using System;
using UnityEngine;
using UnityEngine.UI;

// The scenes, as the engine's editor would have stored them: each builder makes the scene's
// objects with their serialized fields set.
public static class Scenes
{
    public const string TangramTool = "TangramLevelGenerator";
    public const string BlocksTool = "BlocksLevelSelector";

    public static void Register()
    {
        Wiring.Extra["TangramLevelLoader.piecePrefab"] = new[] { typeof(PieceController), typeof(MeshFilter), typeof(MeshRenderer) };
        Wiring.Extra["BlocksLevelLoader.piecePrefab"] = new[] { typeof(BlocksPieceController) };
        Wiring.Extra["BlocksPieceController.cellPrefab"] = new[] { typeof(MeshRenderer), typeof(BlocksCellController) };
        Wiring.Extra["BlocksBackgroundManager.cellPrefab"] = new[] { typeof(MeshRenderer), typeof(BlocksCellController) };
        Wiring.Extra["BlocksLevelLoader.edgePrefab"] = new[] { typeof(LineRenderer) };
        Wiring.Hooks["SkinCameraColor"] = c => ((SkinCameraColor)c).colorKey = "BIG_BG";
        EngineHost.RegisterScene(LocalGlobalSetting.SCENE_LOADING, () => Build(("Launcher", new[] { typeof(LauncherView) })));
        EngineHost.RegisterScene(LocalGlobalSetting.SCENE_HOME, () => Build(("Home", new[] { typeof(HomeController) })));
        EngineHost.RegisterScene(TangramLevelManager.SCENE_NAME, () =>
        {
            var board = Build(
                ("TangramLevelLoader", new[] { typeof(TangramLevelLoader), typeof(TangramAreaUtils) }),
                ("TangramGuideManager", new[] { typeof(TangramGuideManager) }))[1];
            // world units: the board above, the tray below, both centred on x = 0
            Panel(board, "gameAreaPanel", 0, 1, 6, 6, 0.5f);
            Panel(board, "selectAreaPanel", 0, -4, 6, 2, 0.5f);
        });
        EngineHost.RegisterScene("Blocks", () =>
        {
            var board = Build(
                ("BlocksLevelLoader", new[] { typeof(BlocksLevelLoader), typeof(BlocksAreaUtils) }),
                ("BlocksLevelGenerator", new[] { typeof(BlocksLevelGenerator) }),
                ("BlocksBackgroundManager", new[] { typeof(BlocksBackgroundManager) }),
                ("BlocksGuideManager", new[] { typeof(BlocksGuideManager) }))[1];
            // 100 units a cell under a parent of scale 0.01; the panels' pivot is their bottom-left corner
            board.transform.localScale = Vector3.one * 0.01f;
            Panel(board, "gameAreaPanel", -350, -150, 700, 700, 0);
            Panel(board, "selectAreaPanel", -350, -600, 700, 400, 0);
        });
        Wiring.Bind["TangramLevelSelector.panelModify"] = "TangramLevelGenerator2";
        Wiring.Extra["TangramLevelSelectorItem.lineRender"] = new[] { typeof(LineRenderer) };
        Wiring.Extra["TangramLevelGenerator2.nodePrefab"] = new[] { typeof(Image), typeof(TangramGeneratorNodeController) };
        Wiring.Extra["TangramLevelGenerator2.cellLinePrefab"] = new[] { typeof(LineRenderer) };
        Wiring.Extra["TangramLevelGenerator2.cells"] = new[] { typeof(GridLayoutGroup) };
        Wiring.Hooks["TangramLevelSelectorItem"] = c =>
        {
            var item = (TangramLevelSelectorItem)c;
            item.toggle.onValueChanged.AddListener(item.onChecked);
            Wiring.Child(c.gameObject, "modify:Button").GetComponent<Button>().onClick.AddListener(item.modifyButtonClicked);
        };
        EngineHost.RegisterScene(TangramTool, () =>
        {
            var tool = Build(
                // the area utilities live on an object that is on from the start: the editor asks them in its OnEnable
                ("TangramLevelSelector", new[] { typeof(TangramLevelSelector), typeof(TangramAreaUtils) }),
                ("!TangramLevelGenerator2", new[] { typeof(TangramLevelGenerator2), typeof(TouchManager) }))[2];
            // the grid's lower-left node is (0, 0), 5 units wide: half a unit a cell for the editor's first 10 cells
            Panel(tool, "cellAreaPanel", -2.5f, -2.5f, 5, 5, 0);
            // the scroll list is an engine-side type, whose fields the wiring leaves empty
            TangramLevelSelector.instance.ScrollList.cellPrefab = Wiring.Prefab("cellPrefab", typeof(TangramLevelSelectorItem));
        });
        Wiring.Bind["BlocksLevelSelector.panelModify"] = "BlocksLevelModify";
        Wiring.Extra["BlocksLevelSelectorItem.grid"] = new[] { typeof(GridLayoutGroup) };
        Wiring.Extra["BlocksLevelSelectorItem.imagePrefb"] = new[] { typeof(Image) };
        Wiring.Extra["BlocksLevelModify.pieceColors"] = new[] { typeof(ToggleGroup) };
        Wiring.Extra["BlocksLevelModify.grid"] = new[] { typeof(GridLayoutGroup) };
        Wiring.Extra["BlocksLevelModify.colorPrefab"] = new[] { typeof(BlocksLevelModifyColorItem) };
        Wiring.Extra["BlocksLevelModify.cellPrefab"] = new[] { typeof(BlocksLevelModifyCellStatusItem), typeof(Button) };
        Wiring.Hooks["BlocksLevelSelectorItem"] = c =>
        {
            var item = (BlocksLevelSelectorItem)c;
            item.toggle.onValueChanged.AddListener(item.onChecked);
            Wiring.Child(c.gameObject, "modify:Button").GetComponent<Button>().onClick.AddListener(item.modifyItem);
        };
        Wiring.Hooks["BlocksLevelModifyColorItem"] = c =>
        {
            var item = (BlocksLevelModifyColorItem)c;
            item.toggle.onValueChanged.AddListener(item.onChecked);
        };
        Wiring.Hooks["BlocksLevelModifyCellStatusItem"] = c => c.GetComponent<Button>().onClick.AddListener(((BlocksLevelModifyCellStatusItem)c).onClicked);
        EngineHost.RegisterScene(BlocksTool, () =>
        {
            var selector = Build(
                ("BlocksLevelGenerator", new[] { typeof(BlocksLevelGenerator) }),
                ("BlocksLevelSelector", new[] { typeof(BlocksLevelSelector) }),
                ("!BlocksLevelModify", new[] { typeof(BlocksLevelModify) }))[2];
            // the scroll list is an engine-side type, whose fields the wiring leaves empty
            selector.GetComponent<BlocksLevelSelector>().ScrollList.cellPrefab = Wiring.Prefab("cellPrefab", typeof(BlocksLevelSelectorItem));
        });
    }

    // Every scene has its main camera first, coloured by the day or night skin.
    static GameObject[] Build(params (string, Type[])[] objects)
    {
        var all = new (string, Type[])[objects.Length + 1];
        all[0] = ("Main Camera", new[] { typeof(Camera), typeof(SkinCameraColor) });
        objects.CopyTo(all, 1);
        var built = Wiring.Scene(all);
        built[0].tag = "MainCamera";
        return built;
    }

    static void Panel(GameObject parent, string name, float x, float y, float width, float height, float pivot)
    {
        var rect = (RectTransform)parent.transform.Find(name);
        rect.pivot = Vector2.one * pivot;
        rect.sizeDelta = new Vector2(width, height);
        rect.localPosition = new Vector3(x, y, 0);
    }
}
