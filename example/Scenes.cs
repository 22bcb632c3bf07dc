using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the part of the engine's scene files: builds each scene's objects and fills their
/// serialized fields, in build order Splash, Menu, Cave, Exit.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("Splash", BuildSplash);
        EngineHost.RegisterScene("Menu", BuildMenu);
        EngineHost.RegisterScene("Cave", BuildCave);
        EngineHost.RegisterScene("Exit", BuildExit);
    }

    private static void BuildSplash()
    {
        GameObject splash = Object("Splash");
        Text("Title", splash, "Down the Cave");
        Add<Zentavio_GotoScene>(splash, ("m_TargetSceneName", "Menu"), ("m_Autostart", true), ("m_WaitingDuration", 1.0f));
    }

    private static void BuildMenu()
    {
        GameObject menu = Object("Menu");
        TMP_Text points = Text("Points", menu, "");
        TMP_Dropdown explorers = Add<TMP_Dropdown>(Object("Explorers", menu));
        TMP_Text[] stamina = { Text("Stamina", menu, ""), Text("Stages", menu, ""), Text("StaminaPerStage", menu, "") };
        Button play = Button("Play", menu, "Play");
        TMP_Text[] consumables = { Text("RopeLevel", menu, ""), Text("RopeStock", menu, ""), Text("FoodLevel", menu, ""), Text("FoodStock", menu, "") };
        Button[] buyButtons = { Button("UpgradeRope", menu, ""), Button("BuyRope", menu, ""), Button("UpgradeFood", menu, ""), Button("BuyFood", menu, "") };
        TMP_Dropdown lockedExplorers = Add<TMP_Dropdown>(Object("LockedExplorers", menu));
        TMP_Text[] lockedStamina = { Text("LockedStamina", menu, ""), Text("LockedStages", menu, ""), Text("LockedStaminaPerStage", menu, "") };
        Button unlock = Button("Unlock", menu, "");
        Button quit = Button("Quit", menu, "Quit");
        Add<MenuScreenUI>(menu, ("m_PlayerClassSelector", explorers), ("m_PlayerClassStaminaValues", stamina),
            ("m_PlayButton", play), ("m_QuitButton", quit), ("m_DiscoveryPoints", points),
            ("m_ConsumableValues", consumables), ("m_ConsumableButtons", buyButtons),
            ("m_LockedPlayerClassSelector", lockedExplorers), ("m_LockedPlayerClassStaminaValues", lockedStamina),
            ("m_UnlockPlayerClassButton", unlock), ("m_GameplaySceneName", "Cave"), ("m_ExitGameSceneName", "Exit"));
    }

    private static void BuildCave()
    {
        GameObject camera = Object("Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        Add<Camera>(camera);

        GameObject cave = Object("Cave");
        Add<CaveController>(cave, ("m_FloorLine", Add<LineRenderer>(Object("Floor", cave))), ("m_CeilLine", Add<LineRenderer>(Object("Ceiling", cave))),
            ("m_StartDistanceOfPlayer", 5.0f), ("m_MaxSectionCount", 10), ("m_MinSectionLength", 4.0f), ("m_MaxSectionLength", 8.0f),
            ("m_MinSectionHeight", 3.0f), ("m_MaxSectionHeight", 6.0f), ("m_MaxDeltaAngle", 10.0f), ("m_MaxDeltaHeight", 1.0f),
            ("m_DiscoveryPrefabs", new[] { Find("Crystal", 10, 0.7f), Find("Fossil", 25, 0.3f) }), ("m_ChanceToDiscoverySpawn", 0.6f));
        Add<PlayerController>(Object("Explorer"), ("m_MaximumSpeed", 2.0f),
            ("m_DefaultClassData", Resources.Load<PlayerClassData>("Explorer")), ("m_ScaleToMeter", 1.0f));

        GameObject hud = Object("Hud");
        var gradient = new Gradient() { colorKeys = new[] { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.red, 1) } };
        Add<TravelUI>(hud, ("m_TravelDistanceLabel", Text("DistanceLabel", hud, "Distance (m)")), ("m_TravelDistanceValue", Text("Distance", hud, "")),
            ("m_TravelHeightLabel", Text("HeightLabel", hud, "Depth (m)")), ("m_TravelHeightValue", Text("Height", hud, "")),
            ("m_DiscoveryPointLabel", Text("DiscoveriesLabel", hud, "Discoveries")), ("m_DiscoveryPointValue", Text("Discoveries", hud, "")),
            ("m_SlopeLabel", Text("SlopeLabel", hud, "Slope")), ("m_SlopeValue", Text("Slope", hud, "")),
            ("m_AnimationDuration", 0.5f), ("m_SlopeColorGradient", gradient));

        GameObject cell = Object("Cell", null, 10);
        cell.SetActive(false);
        Add<Image>(cell);
        GameObject stage = Object("Stage");
        stage.SetActive(false);
        Add<StageUI>(stage, ("m_StageItemPrefab", Add<StageItemUI>(cell, ("m_FullColor", new Color(1, 0.8f, 0.2f)), ("m_EmptyColor", new Color(0.2f, 0.2f, 0.2f)))));
        GameObject stamina = Object("StaminaBars", hud);
        Add<StaminaUI>(stamina, ("m_StagePanel", Add<StagePanelUI>(Object("Stages", stamina), ("m_StagePrefab", stage.GetComponent<StageUI>()))),
            ("m_FullBar", Object("FullBar", stamina).transform), ("m_RemainingBar", Object("RemainingBar", stamina).transform));

        Button actionButton = Button("ActionButton", null, "", 80);
        GameObject shortcutPanel = Object("ShortcutPanel", actionButton.gameObject);
        GameObject stockPanel = Object("StockPanel", actionButton.gameObject);
        Add<ActionButtonUI>(actionButton.gameObject, ("m_Text", actionButton.GetComponentInChildren<TMP_Text>()),
            ("m_ShortcutPanel", Add<Image>(shortcutPanel)), ("m_ShortcutText", Text("Shortcut", shortcutPanel, "")),
            ("m_StockPanel", Add<Image>(stockPanel)), ("m_StockText", Text("Stock", stockPanel, "")));
        actionButton.gameObject.SetActive(false);
        GameObject actions = Object("Actions", hud);
        Add<PlayerActionUI>(actions, ("m_ActionPanel", Add<ActionPanelUI>(Object("ActionPanel", actions),
            ("m_ActionButtonPrefab", actionButton.GetComponent<ActionButtonUI>()), ("m_ButtonSpacing", 10.0f), ("m_HorizontalMargin", 20.0f))));

        GameObject ropePanel = Object("RopePanel", hud);
        TMP_Text ropeState = Text("RopeState", ropePanel, "On rope");
        Add<RopeLengthUI>(ropeState.gameObject, ("m_Labels", new[] { ropeState }));
        Add<ActionOnOffPanelUI>(hud, ("m_Action", PlayerController.Action.UseRope), ("m_Panel", ropePanel.transform));
        GameObject eatPanel = Object("EatPanel", hud);
        Text("EatState", eatPanel, "Eating");
        Add<ActionOnOffPanelUI>(hud, ("m_Action", PlayerController.Action.Eat), ("m_Panel", eatPanel.transform));

        GameObject gameOver = Object("GameOver", hud);
        Add<GameOverUI>(gameOver, ("m_Title", new[] { Text("Title", gameOver, "") }), ("m_Reason", new[] { Text("Reason", gameOver, "") }),
            ("m_ReturnToMenuButton", Button("Return", gameOver, "Return to menu")), ("m_MenuSceneName", "Menu"));
    }

    private static void BuildExit()
    {
        GameObject exit = Object("Exit");
        Text("Goodbye", exit, "See you down there");
        Add<Zentavio_ExitApplication>(exit, ("m_Autostart", true), ("m_WaitingDuration", 1.0f));
    }

    /// <summary>
    /// A find's prefab, kept inactive, with a child that faces the camera.
    /// </summary>
    private static DiscoveryController Find(string name, int basePoints, float chance)
    {
        GameObject find = Object(name);
        find.SetActive(false);
        Add<Zentavio_BillboardController>(Object("Sprite", find), ("m_Target", Zentavio_BillboardController.Target.MainCamera));
        return Add<DiscoveryController>(find, ("m_SpelunkerHitDistance", 2.0f), ("m_BaseDiscoveryPoints", basePoints), ("m_ChanceToSpawn", chance));
    }

    private static GameObject Object(string name, GameObject parent = null, float width = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent?.transform, false);
        ((RectTransform)gameObject.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        return gameObject;
    }

    private static T Add<T>(GameObject gameObject, params (string Field, object Value)[] fields) where T : Component
    {
        T component = gameObject.AddComponent<T>();
        foreach ((string field, object value) in fields)
        {
            EngineHost.Set(component, field, value);
        }
        return component;
    }

    private static TMP_Text Text(string name, GameObject parent, string text)
    {
        TMP_Text label = Add<TMP_Text>(Object(name, parent));
        label.text = text;
        return label;
    }

    /// <summary>
    /// A button with its image and a child label.
    /// </summary>
    private static Button Button(string name, GameObject parent, string label, float width = 0)
    {
        GameObject button = Object(name, parent, width);
        Text(name + "Label", button, label);
        return Add<Button>(button, ("m_Image", Add<Image>(button)));
    }
}
