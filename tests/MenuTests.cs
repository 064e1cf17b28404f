/*
 * Covers the main menu and saving: booting from a save, what the menu shows, language cycling,
 * volume sliders, the credits and language blocks, fresh start, loading and rejecting a save, and
 * resetting or quitting. Each test sets DataManager fields or makes calls. It then checks menu
 * texts, flowchart variables and executed blocks, and mixer levels read through Mixer.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : JobTest
{
    /// <summary>
    /// Reads an exposed mixer parameter in dB, ignoring whether GetFloat found it.
    /// </summary>
    static float Mixer(string name)
    {
        AudioControl.aControl.amGroupMusic.audioMixer.GetFloat(name, out float db);
        return db;
    }

    [Fact]
    public void BootWithASaveAppliesItAndPresentsTheMenu()
    {
        // Ending the FTUE before saving keeps the language-setting block from running on Reboot.
        D.EndFtueLangSetting();
        D.currLangIndex = 1;
        D.musicSliderValue = 4f;
        D.sfxSliderValue = 6f;
        D.AddBeatTimes();
        D.SetTrueEndingLine(true);
        D.Save();
        Reboot();

        Assert.DoesNotContain("FTUE Lang Setting", Gm.fc_mainStory.executedBlocks);
        Assert.NotNull(Object.FindObjectOfType<MainMenuControl>());
        Assert.Equal("es-AR", TranslationEngine.Instance.Language);
        Assert.Equal(new[] { "es-AR" }, Gm.fc_languageManager.executedBlocks);
        Assert.Equal(1, Gm.fc_mainStory.GetIntegerVariable("currBeatTimes"));
        Assert.True(Gm.fc_mainStory.GetBooleanVariable("isTrueEndingLine"));
        // Slider 4 gives -20 dB and slider 6 gives -10 dB. Together with 2.5 giving -27.5 below,
        // these fit 5 dB per slider step from -40 dB at 0.
        Assert.Equal(-20f, Mixer("musicVol"));
        Assert.Equal(-10f, Mixer("sfxVol"));
        Assert.Equal(4f, AudioControl.aControl.musicSliderInPause.value);
    }

    [Fact]
    public void MenuShowsVersionLanguageVolumesTopScoreAndRankings()
    {
        D.storyTopScore = 4321;
        D.musicSliderValue = 3f;
        D.sfxSliderValue = 7f;
        MainMenuControl menu = Menu();

        // The rankings are not set here; they come from the default save. Score challenge lists
        // highest first, height challenge lowest first, and heights show two decimals and "m".
        Assert.Equal("v0.1", menu.versionText.text);
        Assert.Equal("English", menu.currLangNameText.text);
        Assert.Equal(3f, menu.musicSliderInTitle.value);
        Assert.Equal(7f, menu.sfxSliderInTitle.value);
        Assert.False(menu.freshConfirmPanel.activeSelf);
        Assert.Equal("4321", menu.storyTopScoreText.text);
        Assert.Equal(new[] { "Ann", "Ben", "Cid" }, menu.scRankingNameText.Select(t => t.text));
        Assert.Equal(new[] { "3000", "2000", "1000" }, menu.scRankingScoreText.Select(t => t.text));
        Assert.Equal(new[] { "Dee", "Eli", "Fay" }, menu.hcRankingNameText.Select(t => t.text));
        Assert.Equal(new[] { "4.00m", "8.00m", "12.00m" }, menu.hcRankingHeightText.Select(t => t.text));
    }

    [Fact]
    public void SwitchingLanguageWrapsAndRetranslates()
    {
        MainMenuControl menu = Menu();
        Text title = menu.transform.Find("Title").Find("Text").GetComponent<Text>();
        Assert.Equal("Welcome", title.text);

        // There are two languages: Next from es-AR wraps to English, and Prev wraps back. Each
        // switch, plus the menu's initial one, adds its code to the language flowchart's log, five
        // entries in all.
        Call("MainMenuControl.SwitchLangNext");
        Assert.Equal("es-AR", TranslationEngine.Instance.Language);
        Assert.Equal("Español", menu.currLangNameText.text);
        Assert.Equal("Bienvenido", title.text);

        Call("MainMenuControl.SwitchLangNext");
        Assert.Equal("English", menu.currLangNameText.text);
        Call("MainMenuControl.SwitchLangPrev");
        Assert.Equal("Español", menu.currLangNameText.text);
        Call("GeneralManager.SetLanguageCodeViaIndex 0");
        Assert.Equal("en-US", TranslationEngine.Instance.Language);
        Assert.Equal(new[] { "en-US", "es-AR", "en-US", "es-AR", "en-US" }, Gm.fc_languageManager.executedBlocks);

        Call("DataManager.EndFtueLangSetting");
        Assert.False(D.ftue_langSetting);
    }

    [Fact]
    public void TitleVolumeSetsMixerAndSliders()
    {
        MainMenuControl menu = Menu();
        // The title sliders set the mixer and also copy their values to the pause-menu sliders.
        Call("MainMenuControl.SetMusicVolumeFromTitle 6");
        Call("MainMenuControl.SetSfxVolumeFromTitle 2.5");

        Assert.Equal(-10f, Mixer("musicVol"));
        Assert.Equal(-27.5f, Mixer("sfxVol"));
        Assert.Equal(6f, menu.musicSliderInTitle.value);
        Assert.Equal(2.5f, menu.sfxSliderInTitle.value);
        Assert.Equal(6f, AudioControl.aControl.musicSliderInPause.value);
        Assert.Equal(2.5f, AudioControl.aControl.sfxSliderInPause.value);
    }

    [Fact]
    public void CreditsAndLanguagesRunTheirBlocks()
    {
        Menu();
        Call("MainMenuControl.CallCredits");
        Call("MainMenuControl.CallLanguagesFC");
        // Presenting the menu runs en-US first.
        Assert.Equal(new[] { "en-US", "Credits", "Languages" }, Gm.fc_languageManager.executedBlocks);
    }

    [Fact]
    public void FreshStartResetsTheStoryBeforeNewGame()
    {
        D.AddBeatTimes();
        D.SetTrueEndingLine(true);
        MainMenuControl menu = Menu();
        // Hiding the confirm panel resets nothing. Only StoryFreshStart clears the beat times and
        // the true-ending flag, in both the flowchart and DataManager.
        Call("MainMenuControl.StoryStart");
        Call("MainMenuControl.ShowFreshStartConfirm");
        Assert.True(menu.freshConfirmPanel.activeSelf);
        Call("MainMenuControl.HideFreshStartConfirm");
        Assert.False(menu.freshConfirmPanel.activeSelf);
        Assert.Equal(1, D.currBeatTimes);

        Call("MainMenuControl.ShowFreshStartConfirm");
        Call("MainMenuControl.StoryFreshStart");
        Assert.False(menu.freshConfirmPanel.activeSelf);
        Assert.Equal(0, Gm.fc_mainStory.GetIntegerVariable("currBeatTimes"));
        Assert.False(Gm.fc_mainStory.GetBooleanVariable("isTrueEndingLine"));
        Assert.False(D.isTrueEndingLine);

        Call("ProposalControl.ContinueGameFromFC");
        // The FTUE block is expected first because the FTUE is never ended in this test; three New
        // Game blocks follow it.
        Assert.Equal(new[] { "FTUE Lang Setting", "New Game", "New Game", "New Game" }, Gm.fc_mainStory.executedBlocks);
    }

    [Fact]
    public void LoadRestoresTheSaveAndRefusesOtherTypes()
    {
        D.EndFtueLangSetting();
        D.storyTopScore = 555;
        D.scRankingEntry[0].name = "Zoe";
        D.hcRankingEntry[1].height = 6.5f;
        Gp.firstType12 = false;
        // The save also carries Gp.firstType12, which Load restores along with the rankings.
        D.Save();

        D.ftue_langSetting = Gp.firstType12 = true;
        D.storyTopScore = 0;
        D.scRankingEntry = D.hcRankingEntry = null;
        D.Load();
        Assert.False(D.ftue_langSetting);
        Assert.False(Gp.firstType12);
        Assert.Equal(555, D.storyTopScore);
        Assert.Equal(new[] { "Zoe", "Ben", "Cid" }, D.scRankingEntry.Select(e => e.name));
        Assert.Equal(new[] { 4f, 6.5f, 12f }, D.hcRankingEntry.Select(e => e.height));

        // Replaces the save with a dictionary of another type. Load then throws
        // SerializationException and keeps the values from the last good load.
        using (FileStream file = File.Create(Application.persistentDataPath + "/" + D.saveFileName))
            new BinaryFormatter().Serialize(file, new Dictionary<string, int> { ["storyTopScore"] = 1 });
        Assert.Throws<SerializationException>(() => D.Load());
        Assert.Equal(555, D.storyTopScore);
    }

    [Fact]
    public void ResetGameKeepsTheSingletonsAndBootsAgainAndQuitEnds()
    {
        GeneralManager general = Gm;
        TranslationEngine engine = TranslationEngine.Instance;
        Call("GeneralManager.SetLanguageCodeViaIndex 1");
        D.storyTopScore = 99;

        // After one frame the same GeneralManager is still the only one and the data survives.
        // TranslationEngine, however, is a new instance that keeps es-AR.
        Call("GeneralManager.ResetGame");
        Host.Frame();
        Assert.Same(general, Gm);
        Assert.Single(Object.FindObjectsOfType<GeneralManager>());
        Assert.Equal(99, D.storyTopScore);
        Assert.NotSame(engine, TranslationEngine.Instance);
        Assert.Equal("es-AR", TranslationEngine.Instance.Language);
        Assert.Equal("Bienvenido", Object.FindObjectOfType<UILabel>().text);

        // Host.quitRequested is the flag that the Application.Quit stub sets.
        Call("GeneralManager.QuitGame");
        Assert.True(Host.quitRequested);
    }
}
