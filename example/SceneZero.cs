/*
 * Builds scene 0 in code. It makes a camera and a Managers root that holds the five manager
 * components, then fills their fields with UI objects, flowcharts, a pit, prefabs, clips and
 * starting values, and adds the translation and voice objects. Objects made by Prefab are marked,
 * so the host leaves them, and the children added under them with Make, out of the scene until
 * they are instantiated. Clip records every clip in clips so that Program's call can pass one by
 * name. The host runs Build again on each later scene-0 load, after removing the root objects that
 * are not kept.
 */
using System.Collections.Generic;
using System.Linq;
using Fungus;
using P7.CanvasFlow;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Scene 0 built in code, in place of Unity's scene file: the objects, prefabs, clips and values
/// that the jobs use, with no art. The managers keep their UI, flowcharts, menu and pit under
/// their own root, which they keep across scene loads.
/// </summary>
public static class SceneZero
{
    /// <summary>The clips made for the scene, by name (the example's call takes one by name).</summary>
    public static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    public static void Build()
    {
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        // With orthographic size 5 the camera sees 5 world units above and below its centre at
        // height 20, so heights 15 to 25.
        camera.orthographicSize = 5f;
        camera.transform.position = new Vector3(0f, 20f, -10f);

        GameObject managers = new GameObject("Managers");
        GeneralManager gm = managers.AddComponent<GeneralManager>();
        DataManager dm = managers.AddComponent<DataManager>();
        AudioControl ac = managers.AddComponent<AudioControl>();
        GameplayControl gc = managers.AddComponent<GameplayControl>();
        ProposalControl pc = managers.AddComponent<ProposalControl>();

        // langCode and langName pair by index, so code 0, en-US, is shown as English. The same
        // codes label the voice clips at the end of Build.
        gm.langCode = new[] { "en-US", "es-AR" };
        gm.langName = new[] { "English", "Español" };
        gm.fc_languageManager = Make("Language Manager", managers).AddComponent<Flowchart>();
        gm.fc_mainStory = Make("Main Story", managers).AddComponent<Flowchart>();
        gm.fc_challenge = Make("Challenge", managers).AddComponent<Flowchart>();
        gm.sbMainMenu = Make("Main Menu", managers).AddComponent<Storyboard>();
        // The menu canvas is a prefab. Storyboard.Present makes a new instance of it under the
        // Main Menu object each time and destroys the one made before.
        gm.sbMainMenu.canvasPrefab = MenuCanvas();

        // The pit: a floor whose top is at height 0 and two walls, moved by its transition.
        GameObject pit = Make("Pit", managers);
        // The renderer makes show print the pit's position and scale, so its movement can be
        // followed.
        pit.AddComponent<SpriteRenderer>();
        gc.pitGt = pit.AddComponent<GeneralTransition>();
        Box(Make("Floor", pit), new Vector3(0f, -1f, 0f), new Vector2(20f, 2f));
        // Each wall is 1 wide, centred at x ±9.5, which leaves an 18-unit gap from -9 to 9. Each
        // is 80 high, centred at 30, so it covers heights -10 to 70.
        Box(Make("Left Wall", pit), new Vector3(-9.5f, 30f, 0f), new Vector2(1f, 80f));
        Box(Make("Right Wall", pit), new Vector3(9.5f, 30f, 0f), new Vector2(1f, 80f));

        // Proposal UI
        gm.proposalUI = Make("Proposal UI", managers, false);
        dm.currFundText = Label("Fund", gm.proposalUI);
        dm.currSatisfactionText = Label("Satisfaction", gm.proposalUI);
        dm.currYearText = Label("Year", gm.proposalUI);

        // Gameplay UI
        GameObject ui = gm.gameplayUI = Make("Gameplay UI", managers, false);
        dm.currScoreText = Label("Score", ui);
        dm.totalScoreText = Label("Total Score", ui);
        dm.currYearTextInGp = Label("Year", ui);
        gc.timerText = Label("Timer", ui);
        gc.btnFinish = Make("Finish", ui).AddComponent<Button>();
        // The camera slider runs from 5 to 20 and starts at 20, the camera's starting height.
        gc.cameraSlider = Bar("Camera Slider", ui, 5f, 20f, 20f);
        gm.itemPanel = Make("Item Panel", ui);
        gc.pauseMenu = Make("Pause Menu", ui, false);
        ac.musicSliderInPause = Bar("Music", gc.pauseMenu, 0f, 10f, 8f);
        ac.sfxSliderInPause = Bar("SFX", gc.pauseMenu, 0f, 10f, 8f);
        // The confirm panel sits inside the pause menu, so it can show only while that menu is
        // active too.
        gc.quitConfirmPanel = Panel("Quit Confirm", gc.pauseMenu, false);
        gc.halfBlackScreen = Panel("Half Black Screen", ui, false);
        gc.reportPanel = Make("Report Panel", ui, false);
        dm.deltaHeightText = Label("Delta Height", gc.reportPanel);
        dm.totalHeightText = Label("Total Height", gc.reportPanel);
        gc.finalResultPanel = Make("Final Result Panel", ui, false);
        dm.frTotalScoreText = Label("Score", gc.finalResultPanel);
        dm.frTotalHeightText = Label("Height", gc.finalResultPanel);
        gc.frNameInputField = Make("Name", gc.finalResultPanel).AddComponent<InputField>();
        gc.oneMinReminder = Reminder("One Minute Left", ui);
        gc.halfMinReminder = Reminder("Half A Minute Left", ui);
        pc.extraMatchablePanel = Make("Extra Shape Panel", ui);
        // One button per colour in this order, so btnExtraColor[0] is Red and btnExtraColor[3] is
        // Yellow.
        pc.btnExtraColor = new[] { "Red", "Green", "Blue", "Yellow" }
            .Select(colour => Make(colour, pc.extraMatchablePanel).AddComponent<Button>()).ToArray();
        pc.btnExtraAll = Make("All", pc.extraMatchablePanel).AddComponent<Button>();

        // Values
        dm.saveFileName = "save.dat";
        dm.versionNumber = "v0.1";
        dm.ftue_langSetting = true;
        gc.firstType01 = gc.firstType11 = gc.firstType12 = gc.firstType13 = gc.firstType99 = true;
        // Score rankings run 3000, 2000, 1000 with no height, and height rankings run 4, 8, 12
        // with no score. Each has three entries for the menu's three rows.
        dm.scRankingEntry = new List<PlayerBestRecordData> { Entry("Ann", 3000, 0f), Entry("Ben", 2000, 0f), Entry("Cid", 1000, 0f) };
        dm.hcRankingEntry = new List<PlayerBestRecordData> { Entry("Dee", 0, 4f), Entry("Eli", 0, 8f), Entry("Fay", 0, 12f) };
        dm.icRankingEntry = new List<PlayerBestRecordData>();
        // itemList and itemPossessedQty pair by index: the one Shake item starts with 5.
        dm.itemList = new[] { ItemButton() };
        dm.itemPossessedQty = new[] { 5 };
        dm.itemEquipped = new List<Button>();
        pc.key_StarchContainer = "StarchContainer";
        pc.key_EdibleSpoon = "EdibleSpoon";
        pc.key_ToteBag = "ToteBag";
        pc.extraOption = new List<string>();
        pc.unrevealedOption = new List<string>();

        // Audio
        var mixer = new AudioMixer { name = "Mixer" };
        ac.amGroupMusic = new AudioMixerGroup { name = "Music", audioMixer = mixer };
        ac.amGroupSFX = new AudioMixerGroup { name = "SFX", audioMixer = mixer };
        ac.bgmIntro = new[] { Clip("bgm_intro", 2f) };
        ac.bgm = new[] { Clip("bgm_loop_A", 8f), Clip("bgm_loop_B", 8f) };
        ac.satfRise = Clip("satf_rise", 0.5f);
        ac.satfDrop = Clip("satf_drop", 0.5f);
        ac.fundIn = Clip("fund_in", 0.5f);
        ac.fundOut = Clip("fund_out", 0.5f);
        // Eight clips, connect_1 to connect_8, so index 0 holds connect_1.
        ac.matchConnect = Enumerable.Range(1, 8).Select(i => Clip("connect_" + i, 0.3f)).ToArray();
        ac.matchCancel = Clip("match_cancel", 0.3f);
        ac.vanish_Type01 = Clip("vanish_type_01", 0.5f);
        ac.vanish_Type11 = Clip("vanish_type_11", 0.5f);
        ac.shrink_Type11 = Clip("shrink_type_11", 0.5f);
        ac.shrink_Type12 = Clip("shrink_type_12", 0.5f);
        ac.explode_Type13 = Clip("explode_type_13", 0.5f);

        // Gameplay prefabs
        gc.matchablePrefab_1 = new[] { Shape(1, new Color(1f, 0.3f, 0.3f)) };
        gc.matchablePrefab_11 = new[] { Shape(11, new Color(0.3f, 1f, 0.3f)) };
        gc.matchablePrefab_12 = new[] { Shape(12, new Color(0.3f, 0.3f, 1f)) };
        gc.matchablePrefab_13 = new[] { Shape(13, new Color(1f, 1f, 0.3f)) };
        gc.matchablePrefab_99 = new[] { Shape(99, new Color(0.6f, 0.6f, 0.6f)) };
        gc.matchableParentPrefab = Prefab("Shapes");
        gc.dividerPrefab = Divider();
        gc.connectionIndicatorPrefab = Prefab("Connection Line");
        gc.connectionIndicatorPrefab.AddComponent<LineRenderer>();
        // Five vanish and five explode particle prefabs, three shrink and four grow; Particles
        // gives them numbered names.
        gc.vanishParPrefab = Particles<VanishControl>("Vanish", 5);
        gc.explodeParPrefab = Particles<VanishControl>("Explode", 5);
        gc.shrinkParPrefab = Particles<ShrinkControl>("Shrink", 3);
        gc.growParPrefab = Particles<ShrinkControl>("Grow", 4);
        gc.octaveComboFxPrefab = ComboFx();
        gc.prevMatchableParent = new List<GameObject>();
        gc.selectedMatchable = new List<MatchableControl>();
        gc.selectedPos = new Vector3[0];
        gc.existingDivider = new List<GameObject>();

        // Translation
        GameObject translation = new GameObject("Translation");
        // An empty list of extra files means TranslationEngine reads only the main file. Its Awake
        // reads this component, but Awake runs only after Build returns, so all fields are set by
        // then.
        translation.AddComponent<FormatCsv>().additionalFiles = new string[0];
        translation.AddComponent<TranslationEngine>();

        GameObject example = new GameObject("Multi Language Example");
        MultiLanguageExample multi = example.AddComponent<MultiLanguageExample>();
        multi.welcomeEs = Label("Welcome ES", example);
        multi.welcomeEn = Label("Welcome EN", example);

        GameObject ngui = new GameObject("NGUI Root");
        ngui.AddComponent<NguiAutoTranslation>();
        // The braces make this text a key: when TranslationEngine translates this NGUI label, it
        // adds a TranslationInfo with key welcome and replaces the text.
        Make("Label", ngui).AddComponent<UILabel>().text = "{welcome}";

        GameObject voice = new GameObject("Voice");
        voice.AddComponent<AudioSource>();
        // One voice clip per code in langCode, and each clip name includes its code, e.g.
        // welcome_es-AR.
        voice.AddComponent<AudioTranslation>().items = new[]
        {
            new AudioTranslation.Translatable { translatable = Clip("welcome_en-US", 1f), language = "en-US" },
            new AudioTranslation.Translatable { translatable = Clip("welcome_es-AR", 1f), language = "es-AR" },
        };
    }

    /// <summary>
    /// Returns a prefab. Its children, added with Make, sit under it and so stay outside the scene
    /// until Present copies it.
    /// </summary>
    static GameObject MenuCanvas()
    {
        GameObject canvas = Prefab("Menu Canvas");
        MainMenuControl menu = canvas.AddComponent<MainMenuControl>();
        menu.versionText = Label("Version", canvas);
        menu.currLangNameText = Label("Language", canvas);
        menu.musicSliderInTitle = Bar("Music", canvas, 0f, 10f, 8f);
        menu.sfxSliderInTitle = Bar("SFX", canvas, 0f, 10f, 8f);
        menu.freshConfirmPanel = Panel("Fresh Start Confirm", canvas);
        menu.storyTopScoreText = Label("Top Score", canvas);
        GameObject scores = Make("Score Ranking", canvas), heights = Make("Height Ranking", canvas);
        // Three rows per ranking, named Name 1 to Name 3 and so on, to pair by index with the
        // three entries of each ranking list.
        menu.scRankingNameText = Enumerable.Range(1, 3).Select(i => Label("Name " + i, scores)).ToArray();
        menu.scRankingScoreText = Enumerable.Range(1, 3).Select(i => Label("Score " + i, scores)).ToArray();
        menu.hcRankingNameText = Enumerable.Range(1, 3).Select(i => Label("Name " + i, heights)).ToArray();
        menu.hcRankingHeightText = Enumerable.Range(1, 3).Select(i => Label("Height " + i, heights)).ToArray();
        GameObject title = Make("Title", canvas);
        title.AddComponent<UguiAutoTranslation>();
        // The Text under Title carries {welcome}, so translating it through UguiAutoTranslation
        // gives it the key welcome.
        Label("Text", title).text = "{welcome}";
        return canvas;
    }

    /// <summary>A waste shape: its sprite and solid circle, its item icon, and a larger trigger
    /// circle that finds its neighbours.</summary>
    static GameObject Shape(int typeCode, Color colour)
    {
        GameObject shape = Prefab("Shape " + typeCode);
        shape.AddComponent<SpriteRenderer>().color = colour;
        // The solid circle has radius 0.5, so two shapes touch when their centres are 1 apart.
        shape.AddComponent<CircleCollider2D>().radius = 0.5f;
        shape.AddComponent<Rigidbody2D>();
        MatchableControl mc = shape.AddComponent<MatchableControl>();
        mc.typeCode = typeCode;
        mc.neighborMatchable = new List<MatchableControl>();
        Make("Item Icon", shape);
        GameObject trigger = Make("Trigger", shape);
        CircleCollider2D area = trigger.AddComponent<CircleCollider2D>();
        // At 0.65 the trigger reaches 0.15 past the shape's edge. It overlaps a neighbour's 0.5
        // solid circle while the centres are under 1.15 apart, so touching shapes at 1.0 are
        // found.
        area.radius = 0.65f;
        area.isTrigger = true;
        trigger.AddComponent<MatchTriggerControl>();
        return shape;
    }

    static GameObject Divider()
    {
        GameObject divider = Prefab("Divider");
        divider.AddComponent<SpriteRenderer>();
        // The 17.8 width fits inside the pit's 18-unit gap between the walls, leaving 0.1 on each
        // side.
        divider.AddComponent<BoxCollider2D>().size = new Vector2(17.8f, 0.2f);
        divider.AddComponent<Rigidbody2D>();
        divider.AddComponent<DividerControl>();
        return divider;
    }

    /// <summary>
    /// Makes count prefabs named NAME Particles 0 up to count-1. Each has a particle system whose
    /// particles live 0.5 s and a T component.
    /// </summary>
    static GameObject[] Particles<T>(string name, int count) where T : MonoBehaviour, new()
    {
        return Enumerable.Range(0, count).Select(i =>
        {
            GameObject particles = Prefab(name + " Particles " + i);
            ParticleSystem.MainModule main = particles.AddComponent<ParticleSystem>().main;
            main.startLifetime = 0.5f;
            particles.AddComponent<T>();
            return particles;
        }).ToArray();
    }

    static GameObject ComboFx()
    {
        GameObject combo = Prefab("Combo FX");
        // Starts at scale zero, with the transition's scaleB and alphaA set to one; ComboFxControl
        // gets that same transition.
        combo.transform.localScale = Vector3.zero;
        GeneralTransition gt = combo.AddComponent<GeneralTransition>();
        gt.alphaA = 1f;
        gt.scaleB = Vector3.one;
        combo.AddComponent<ComboFxControl>().theTransitionControl = gt;
        Label("Text", combo).text = "{combo}";
        return combo;
    }

    static GameObject ItemButton()
    {
        GameObject item = Prefab("Item Button");
        item.AddComponent<Button>();
        item.AddComponent<ItemEffectControl>();
        // Shake has no braces, so TranslationEngine's Translated returns it unchanged.
        Label("Text", item).text = "Shake";
        return item;
    }

    static GameObject Reminder(string name, GameObject parent)
    {
        GameObject reminder = Panel(name, parent, false);
        // Reminders start inactive and at scale zero; their transition gets scaleB one and 0.3 s
        // for both resize directions.
        reminder.transform.localScale = Vector3.zero;
        GeneralTransition gt = reminder.AddComponent<GeneralTransition>();
        gt.scaleB = Vector3.one;
        gt.durationResizeToB = gt.durationResizeToA = 0.3f;
        gt.disableOnceResizeToA = true;
        return reminder;
    }

    /// <summary>A panel with a Text child holding its name, so that show lists it while it is active.</summary>
    static GameObject Panel(string name, GameObject parent, bool active = true)
    {
        GameObject panel = Make(name, parent, active);
        Label("Text", panel).text = name;
        return panel;
    }

    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        // These roots survive a scene-0 reload, because the reload skips prefabs when it removes
        // root objects.
        Host.MarkPrefab(go);
        return go;
    }

    static Text Label(string name, GameObject parent) => Make(name, parent).AddComponent<Text>();

    static Slider Bar(string name, GameObject parent, float min, float max, float value)
    {
        Slider slider = Make(name, parent).AddComponent<Slider>();
        // Range before value: a Slider clamps its value into min to max, so setting 8 against the
        // default range of 0 to 1 would store 1.
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = value;
        return slider;
    }

    static void Box(GameObject go, Vector3 position, Vector2 size)
    {
        // localPosition is relative to the parent, so moving the pit moves its floor and walls
        // with it.
        go.transform.localPosition = position;
        go.AddComponent<BoxCollider2D>().size = size;
    }

    static AudioClip Clip(string name, float seconds)
    {
        // Mono at 44100 samples a second: 0.5 s gives 22050 samples and 8 s gives 352800.
        AudioClip clip = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        // The indexer replaces an entry with the same name, so a rebuild on a later load keeps the
        // newest clip instead of throwing.
        clips[name] = clip;
        return clip;
    }

    static PlayerBestRecordData Entry(string name, int score, float height) =>
        new PlayerBestRecordData { name = name, score = score, height = height };
}
