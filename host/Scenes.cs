using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

// The game's two scenes and its prefabs, built in code as the engine's loader would build them from its asset files.
public static class Scenes
{
    private const float CardW = 130, CardH = 180;
    private const float TopRowY = 1670, TableY = 1450; // centres of the top-row and tableau pile slots

    public static void Register()
    {
        EngineHost.RegisterPrefab("Card", BuildCard);
        EngineHost.RegisterPrefab("UIBackgroundSet", () => BuildSkinSet<UIBackgroundSet>("UIBackgroundSet", 300, 450));
        EngineHost.RegisterPrefab("UIBackSet", () => BuildSkinSet<UIBackSet>("UIBackSet", 200, 280));
        EngineHost.RegisterPrefab("UIFacesSet", BuildFacesSet);
        EngineHost.RegisterPrefab("Android/AnalyticsMixpanel", () =>
        {
            GameObject go = new GameObject("AnalyticsMixpanel");
            go.AddComponent<mixpanel.Mixpanel>();
            return go;
        });
        EngineHost.RegisterScene("Preloader", BuildPreloader);
        EngineHost.RegisterScene("Main", BuildMain);
    }

    private static float Col(int i)
    {
        return 90 + 150 * i;
    }

    // The canvas root: the whole screen, so world coordinates are screen pixels.
    private static Transform ScreenRoot(string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        RectTransform rt = (RectTransform)go.transform;
        rt.sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
        rt.localPosition = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
        return rt;
    }

    // Hangs an object from a point: anchors and pivot at its top centre.
    private static RectTransform TopAnchored(GameObject go, float w, float h)
    {
        RectTransform rt = (RectTransform)go.transform;
        rt.anchorMin = new Vector2(0.5f, 1);
        rt.anchorMax = new Vector2(0.5f, 1);
        rt.pivot = new Vector2(0.5f, 1);
        rt.sizeDelta = new Vector2(w, h);
        rt.anchoredPosition = Vector2.zero;
        return rt;
    }

    // A card hangs from its pile's anchor point by its top centre; its content has a fixed size of its own
    // (the waste layout shrinks the card's own rect to nothing) and carries the input handler.
    private static GameObject BuildCard()
    {
        GameObject card = Box("Card", null, 0, 0, CardW, CardH);
        TopAnchored(card, CardW, CardH);
        GameObject content = Node("Content", card.transform);
        RectTransform contentRt = TopAnchored(content, CardW, CardH);
        Image back = Img(Node("Back", content.transform));
        Image front = Img(Node("Front", content.transform));
        front.gameObject.SetActive(false);
        GameObject highlight = Node("Highlight", content.transform);
        TopAnchored(highlight, CardW + 10, CardH + 10).anchoredPosition = new Vector2(0, 5);
        Image highlightImage = Img(highlight, false, new Color(1, 1, 0.3f, 1));
        highlight.SetActive(false);
        content.AddComponent<CardInputHandler>();
        Card c = card.AddComponent<Card>();
        Set(c, "imageFront", front);
        Set(c, "imageBack", back);
        Set(c, "m_Content", contentRt);
        Set(c, "imageHighlight", highlightImage);
        return card;
    }

    private static GameObject BuildSkinSet<T>(string name, float w, float h) where T : Component
    {
        GameObject go = Box(name, null, 0, 0, w, h);
        Image preview = Img(Node("Picture", go.transform), false);
        Image outline = Img(Node("Outline", go.transform), false, new Color(1, 1, 0.3f, 0));
        T set = go.AddComponent<T>();
        Set(set, "imagePreview", preview);
        Set(set, "imageOutline", outline);
        return go;
    }

    private static GameObject BuildFacesSet()
    {
        GameObject go = Box("UIFacesSet", null, 0, 0, 520, 200);
        UIFacesSet set = go.AddComponent<UIFacesSet>();
        string[] names = { "Ace", "King", "Queen", "Jack", "Ten" };
        string[] fields = { "imageAce", "imageKing", "imageQueen", "imageJack", "image10" };
        for (int i = 0; i < names.Length; i++)
            Set(set, fields[i], Img(Box(names[i], go.transform, 60 + 100 * i, 100, 90, 130), false));
        // The outline is the click target, so it lies on top.
        Set(set, "imageOutline", Img(Node("Outline", go.transform), false, new Color(1, 1, 0.3f, 0)));
        return go;
    }

    private static void BuildPreloader()
    {
        Transform root = ScreenRoot("Preloader");
        GameObject black = Node("Black", root);
        Img(black, false, Color.black);
        PresenterFadeGraphic presenterBlack = black.AddComponent<PresenterFadeGraphic>();
        GameObject splash = Node("Splash", root);
        PresenterFadeCanvasGroup presenterSplash = splash.AddComponent<PresenterFadeCanvasGroup>();
        Img(Box("Logo", splash.transform, 540, 1100, 600, 600), false, null, "Logo");
        Txt("Title", splash.transform, 540, 700, 900, 120, "Solitaire");
        UIPreloader preloader = root.gameObject.AddComponent<UIPreloader>();
        Set(preloader, "m_PresenterSplash", presenterSplash);
        Set(preloader, "m_PresenterBlack", presenterBlack);
        Set(preloader, "notificationsConfig", Resources.Load<TextAsset>("notificationsConfig"));
    }

    // Every asset of a skin folder, the default first (a scene lists them all).
    private static T[] Skins<T>(string folder, string first) where T : UnityEngine.Object
    {
        string dir = Path.Combine(Path.GetDirectoryName(typeof(ApplicationRoot).Assembly.Location), "Resources", folder);
        return Directory.GetFiles(dir, "*.json").Select(Path.GetFileNameWithoutExtension)
            .OrderBy(n => n == first ? "" : n, StringComparer.Ordinal)
            .Select(n => Resources.Load<T>(folder + "/" + n)).ToArray();
    }

    private static void BuildMain()
    {
        // The main camera carries the looping music, which the game's SoundManager takes as its ambient source.
        GameObject mainCamera = new GameObject("Main Camera", typeof(Camera));
        AudioSource music = mainCamera.AddComponent<AudioSource>();
        music.clip = Resources.Load<AudioClip>("EnumSound/Music");
        music.loop = true;
        music.playOnAwake = true;

        Set(new GameObject("PlayerProfile").AddComponent<PlayerProfile>(), "useAsInstance", true);
        new GameObject("EventSystem").AddComponent<EventSystem>();

        Transform canvas = ScreenRoot("Canvas");
        canvas.gameObject.AddComponent<CanvasScaler>();
        GraphicRaycaster raycaster = canvas.gameObject.AddComponent<GraphicRaycaster>();

        GameObject table = Node("TableBackground", canvas);
        Set(table.AddComponent<UITableBackground>(), "image", Img(table, false, null, "Table"));

        // HUD
        GameObject hud = Node("Hud", canvas);
        UIHud uiHud = hud.AddComponent<UIHud>();
        Set(uiHud, "textFieldScore", Txt("TextScore", hud.transform, 180, 1870, 340, 80, ""));
        Set(uiHud, "textFieldTime", Txt("TextTime", hud.transform, 540, 1870, 340, 80, ""));
        Set(uiHud, "textFieldMoves", Txt("TextMoves", hud.transform, 900, 1870, 340, 80, ""));
        Set(uiHud, "bannerPlace", Box("BannerPlace", hud.transform, 540, 1920, 1080, 0).AddComponent<LayoutElement>());

        // The table: the piles under the gameplay manager (the cards' fly root), the drag pile on top under its own raycaster.
        GameObject game = Node("Game", canvas);
        Set(uiHud, "bannerLayoutHelper", game.AddComponent<BannerLayoutHelper>());
        GameObject gm = Node("GameplayManager", game.transform);

        GameObject deckGo = Box("PileDeck", gm.transform, Col(0), TopRowY, CardW, CardH);
        Img(deckGo, true, null, "PileSlot");
        Image resetIcon = Img(Box("ResetIcon", deckGo.transform, CardW / 2, CardH / 2, 80, 80), true, null, "DeckReset");
        deckGo.AddComponent<LayoutPileDeck>();
        PileDeck deck = deckGo.AddComponent<PileDeck>();
        Set(deck, "resetSprite", resetIcon.sprite);
        Set(deck, "blockResetSprite", Build.Sprite("DeckResetBlocked"));
        Set(deck, "resetDeckImage", resetIcon);

        // The waste fans its cards leftwards from its top-right corner, where the top card's centre line is.
        GameObject wasteGo = Box("PileWaste", gm.transform, Col(1) + 125 - 105, TopRowY, 210, CardH);
        PileWaste waste = wasteGo.AddComponent<PileWaste>();
        Set(waste, "layout", wasteGo.AddComponent<HorizontalPileLayout>());

        PileSuit[] suits = new PileSuit[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject go = Box("PileSuit" + (i + 1), gm.transform, Col(i + 3), TopRowY, CardW, CardH);
            Img(go, true, null, "PileSlot");
            suits[i] = go.AddComponent<PileSuit>();
        }

        PileTable[] tables = new PileTable[7];
        for (int i = 0; i < 7; i++)
        {
            GameObject go = Box("PileTable" + (i + 1), gm.transform, Col(i), TableY, CardW, CardH);
            Img(go, true, null, "PileSlot");
            TableLayout(go);
            tables[i] = go.AddComponent<PileTable>();
        }

        GameObject dragGo = Box("PileDrag", gm.transform, 540, 960, CardW, CardH);
        ((RectTransform)dragGo.transform).pivot = new Vector2(0.5f, 1);
        dragGo.AddComponent<GraphicRaycaster>();
        TableLayout(dragGo);
        Set(dragGo.AddComponent<PileDrag>(), "graphicRaycaster", raycaster);

        GameObject hintGo = Node("HintController", game.transform);
        HintController hint = hintGo.AddComponent<HintController>();
        GameObject hintPanel = Box("HintPanel", hintGo.transform, 540, 300, 700, 100);
        Img(hintPanel, false, new Color(0, 0, 0, 0.6f));
        Set(hint, "text", Txt("HintText", hintPanel.transform, 350, 50, 700, 100, ""));
        Set(hint, "panel", hintPanel);
        hintPanel.SetActive(false);

        WinAnimationHelper win = Node("WinAnimation", game.transform).AddComponent<WinAnimationHelper>();

        GameplayManager manager = gm.AddComponent<GameplayManager>();
        Set(manager, "pileDeck", deck);
        Set(manager, "pileWaste", waste);
        Set(manager, "pileTable", tables);
        Set(manager, "pileSuit", suits);
        Set(manager, "winAnimationHelper", win);
        Set(manager, "hintController", hint);

        // Bottom bar
        GameObject menu = Node("GameMenu", canvas);
        Img(Box("BottomBar", menu.transform, 540, 90, 1080, 180), true, new Color(0, 0, 0, 0.3f));
        UIGameMenu gameMenu = menu.AddComponent<UIGameMenu>();
        Set(gameMenu, "buttonOptions", Btn("ButtonSettings", menu.transform, 135, 90, 240, 140, "Settings"));
        Set(gameMenu, "buttonPlay", Btn("ButtonPlay", menu.transform, 405, 90, 240, 140, "Play"));
        Set(gameMenu, "buttonHint", Btn("ButtonHint", menu.transform, 675, 90, 240, 140, "Hint"));
        Set(gameMenu, "buttonUndo", Btn("ButtonUndo", menu.transform, 945, 90, 240, 140, "Undo"));

        // Play menu (hides itself in Start)
        GameObject play = Overlay("MenuPlay", canvas, true);
        Txt("MenuPlayTitle", play.transform, 540, 1500, 900, 120, "Play");
        UIMenuPlay menuPlay = play.AddComponent<UIMenuPlay>();
        Set(menuPlay, "buttonRandom", Btn("ButtonRandom", play.transform, 540, 1250, 600, 130, "New Game"));
        Set(menuPlay, "buttonWinning", Btn("ButtonWinning", play.transform, 540, 1100, 600, 130, "Winnable Deal"));
        Set(menuPlay, "buttonRestart", Btn("ButtonRestart", play.transform, 540, 950, 600, 130, "Restart"));
        Set(menuPlay, "buttonAutoComplete", Btn("ButtonAutoComplete", play.transform, 540, 800, 600, 130, "Auto Complete"));
        Set(menuPlay, "buttonCancel", Btn("ButtonCancel", play.transform, 540, 550, 600, 130, "Cancel"));
        Set(gameMenu, "menuPlay", menuPlay);

        UIMenuOptions options = BuildSettings(canvas);
        Set(gameMenu, "menuOptions", options);

        SkinBackground[] backgroundSkins = Skins<SkinBackground>("Backgrounds", "Default");

        // The screens the settings open (they start hidden; their Show runs their Awake).
        GameObject bgGo = Overlay("Backgrounds", canvas, false);
        UIBackgrounds backgrounds = bgGo.AddComponent<UIBackgrounds>();
        Txt("BackgroundsTitle", bgGo.transform, 540, 1600, 900, 120, "Background");
        SkinScreen(backgrounds, bgGo, "BackgroundsList", new Vector2(340, 0), "ButtonBackgroundsDone", "prefab",
            Resources.Load<UIBackgroundSet>("UIBackgroundSet"), backgroundSkins);
        GameObject backsGo = Overlay("Backs", canvas, false);
        UIBacks backs = backsGo.AddComponent<UIBacks>();
        Txt("BacksTitle", backsGo.transform, 540, 1600, 900, 120, "Card Back");
        SkinScreen(backs, backsGo, "BacksList", new Vector2(240, 0), "ButtonBacksDone", "prefab",
            Resources.Load<UIBackSet>("UIBackSet"), Skins<SkinCardBack>("Backs", "Flat"));
        GameObject facesGo = Overlay("Faces", canvas, false);
        UIFaces faces = facesGo.AddComponent<UIFaces>();
        Txt("FacesTitle", facesGo.transform, 540, 1600, 900, 120, "Card Face");
        SkinScreen(faces, facesGo, "FacesList", new Vector2(0, -260), "ButtonFacesDone", "prefabFaceSet",
            Resources.Load<UIFacesSet>("UIFacesSet"), Skins<SkinCardFace>("Faces", "Default"));

        GameObject rulesGo = Overlay("Rules", canvas, false);
        UIRules rules = rulesGo.AddComponent<UIRules>();
        Txt("RulesText", rulesGo.transform, 540, 1100, 900, 1200,
            "Build the four foundations up by suit from Ace to King. On the tableau, build down in alternating colours; " +
            "only a King goes to an empty column. Tap the stock to draw.");
        Set(rules, "buttonDone", Btn("ButtonRulesDone", rulesGo.transform, 540, 300, 400, 130, "Done"));
        Set(options, "uiBackgrounds", backgrounds);
        Set(options, "uiBacks", backs);
        Set(options, "uiFaces", faces);
        Set(options, "uiRules", rules);

        // New-theme offer (hides itself in Awake), then the preview above it and the skin screens.
        GameObject themeGo = Overlay("NewTheme", canvas, true);
        Txt("NewThemeTitle", themeGo.transform, 540, 1600, 900, 120, "New theme!");
        UINewTheme theme = themeGo.AddComponent<UINewTheme>();
        Set(theme, "imagePreview", Img(Box("NewThemePreview", themeGo.transform, 540, 1050, 600, 800), false));
        Set(theme, "buttonLater", Btn("ButtonLater", themeGo.transform, 300, 400, 360, 130, "Later"));
        Set(theme, "buttonPreview", Btn("ButtonNewThemePreview", themeGo.transform, 780, 400, 360, 130, "Preview"));
        Set(theme, "skins", backgroundSkins);

        GameObject previewGo = Overlay("Preview", canvas, false);
        UIPreview preview = previewGo.AddComponent<UIPreview>();
        Set(preview, "imageBackground", Img(Box("PreviewBackground", previewGo.transform, 540, 1100, 800, 1100), false));
        Set(preview, "imageBack", Img(Box("PreviewBack", previewGo.transform, 400, 1100, 200, 280), false));
        Set(preview, "imageFace", Img(Box("PreviewFace", previewGo.transform, 680, 1100, 200, 280), false));
        Set(preview, "buttonCancel", Btn("ButtonPreviewCancel", previewGo.transform, 300, 350, 360, 130, "Cancel"));
        Set(preview, "buttonDone", Btn("ButtonPreviewDone", previewGo.transform, 780, 350, 360, 130, "Apply"));
        foreach (Component c in new Component[] { backgrounds, backs, faces, theme })
            Set(c, "uiPreview", preview);

        // Rate dialog: the component's object stays active, the dialog is its child.
        GameObject rateGo = Node("RateUs", canvas);
        RateUsDialog rate = rateGo.AddComponent<RateUsDialog>();
        GameObject dialog = Overlay("RateDialog", rateGo.transform, true, false);
        Set(rate, "dialog", dialog);
        Set(rate, "textTitle", Txt("TextRateTitle", dialog.transform, 540, 1100, 900, 200, ""));
        Set(rate, "buttonRate", Btn("ButtonRate", dialog.transform, 540, 800, 500, 130, "Rate"));
        Button later = Btn("ButtonRateLater", dialog.transform, 540, 620, 500, 130, "");
        Set(rate, "buttonLater", later);
        Set(rate, "textLater", later.GetComponentInChildren<Text>());

        // Loading overlay (hides itself in Awake), then the offline ad on top of everything.
        GameObject loading = Overlay("Loading", canvas, true);
        Txt("LoadingText", loading.transform, 540, 960, 900, 120, "Loading...");
        loading.AddComponent<UILoading>();

        BuildInterstitialOffline(canvas);

        // Last root of the scene (it moves to the DontDestroyOnLoad scene when first used).
        Set(new GameObject("ApplicationRoot").AddComponent<ApplicationRoot>(), "useAsInstance", true);
    }

    private static void TableLayout(GameObject go)
    {
        LayoutPileTable layout = go.AddComponent<LayoutPileTable>();
        Set(layout, "offsetClosed", -30);
        Set(layout, "offsetOpened", -61);
    }

    private static void SkinScreen(Component screen, GameObject go, string listName, Vector2 step, string doneName,
        string prefabField, Component prefab, Array skins)
    {
        GameObject list = Box(listName, go.transform, 540, 1100, 1080, 600);
        list.AddComponent<RowLayout>().step = step;
        // A sample item, as a list laid out in the editor holds; the screen clears the list before it fills it.
        Box("Placeholder", list.transform, 0, 0, 200, 200);
        Set(screen, prefabField, prefab);
        Set(screen, "container", list.transform);
        Set(screen, "skins", skins);
        Set(screen, "buttonDone", Btn(doneName, go.transform, 540, 300, 400, 130, "Done"));
    }

    private static UIMenuOptions BuildSettings(Transform canvas)
    {
        // Hides itself in Start; the screens it opens are built after it, so they draw above it.
        GameObject go = Overlay("Settings", canvas, true);
        Transform t = go.transform;
        Txt("SettingsTitle", t, 540, 1840, 900, 100, "Settings");
        UIMenuOptions o = go.AddComponent<UIMenuOptions>();
        Set(o, "presenter", go.GetComponent<PresenterBehaviour>());
        Set(o, "toggleSounds", Toggle("ToggleSound", t, 270, 1720, "Sound"));
        Set(o, "toggleMusic", Toggle("ToggleMusic", t, 810, 1720, "Music"));
        // Show hides the haptic toggle's parent, so the toggle has a row of its own.
        Set(o, "toggleHaptic", Toggle("ToggleHaptic", Node("RowHaptic", t).transform, 270, 1600, "Vibration"));
        Set(o, "toggleDraw3", Toggle("ToggleDraw3", t, 810, 1600, "Draw Three"));
        Set(o, "notificationDraw3", Txt("NoticeRestart", t, 540, 1500, 1000, 80, "The changes apply to a new deal").gameObject);
        Set(o, "toggleScoring", Toggle("ToggleScoring", t, 270, 1380, "Scoring"));
        GameObject regular = Node("PanelRegular", t);
        Set(o, "panelRegularScoring", regular);
        Set(o, "toggleRegular", Toggle("ToggleRegular", regular.transform, 270, 1260, "Standard"));
        GameObject vegas = Node("PanelVegas", t);
        Set(o, "panelVegasScoring", vegas);
        Set(o, "toggleVegas", Toggle("ToggleVegas", vegas.transform, 810, 1260, "Vegas"));
        GameObject cumulative = Node("PanelCumulative", t);
        Set(o, "panelCumulativeVegasScoring", cumulative);
        Set(o, "toggleVegasCumulative", Toggle("ToggleVegasCumulative", cumulative.transform, 810, 1140, "Cumulative"));

        string[] skinButtons = { "ButtonBackgrounds", "ButtonBacks", "ButtonFaces" };
        string[] skinImages = { "ImageBackground", "ImageBack", "ImageFace" };
        string[] imageFields = { "imageBackground", "imageBack", "imageFace" };
        string[] buttonFields = { "buttonBackgrounds", "buttonBacks", "buttonFaces" };
        string[] labels = { "Background", "Back", "Face" };
        for (int i = 0; i < 3; i++)
        {
            Button b = Btn(skinButtons[i], t, 180 + 360 * i, 880, 300, 300, labels[i]);
            Set(o, buttonFields[i], b);
            Set(o, imageFields[i], Img(Box(skinImages[i], b.transform, 150, 170, 200, 240), false));
        }
        Set(o, "buttonRules", Btn("ButtonRules", t, 180, 620, 300, 120, "Rules"));
        Set(o, "buttonShare", Btn("ButtonShare", t, 540, 620, 300, 120, "Share"));
        Set(o, "buttonAchievements", Btn("ButtonAchievements", t, 900, 620, 300, 120, "Achievements"));
        Set(o, "buttonRateUs", Btn("ButtonRateUs", t, 540, 470, 300, 120, "Rate Us"));
        Set(o, "buttonClose", Btn("ButtonCloseSettings", t, 540, 250, 400, 130, "Close"));
        return o;
    }

    private static void BuildInterstitialOffline(Transform canvas)
    {
        Type type = typeof(ApplicationRoot).Assembly.GetType("GaltaNo.Ads.InterstitialOffline", true);
        Type bannerType = type.GetNestedType("Banner", BindingFlags.NonPublic);
        object banner = Activator.CreateInstance(bannerType, true);
        Set(banner, "m_AnimationSet", Resources.Load<AnimationSet>("Promo/OfflinePromo"));
        Set(banner, "m_UrlAndroid", "https://promo.example/offline");
        Set(banner, "m_UrlIOs", "https://promo.example/offline");
        Array banners = Array.CreateInstance(bannerType, 1);
        banners.SetValue(banner, 0);

        // Active at load so ApplicationRoot finds it (and then hides it).
        GameObject go = Overlay("InterstitialOffline", canvas, true, false);
        GameObject promo = Box("PromoBanner", go.transform, 540, 980, 900, 1400);
        Img(promo);
        Component ad = go.AddComponent(type);
        Set(ad, "image", go.GetComponent<Image>());
        Set(ad, "m_Banners", banners);
        Set(ad, "m_AnimatedImage", promo.AddComponent<AnimatedImage>());
        Set(ad, "m_Banner", promo.AddComponent<Button>());
        Set(ad, "m_ButtonClose", Btn("ButtonPromoClose", go.transform, 990, 1830, 120, 120, "X"));
    }
}
