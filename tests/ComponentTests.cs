/*
 * Exercises single components outside a full round. It covers the audio controller's music
 * channels and one-shot effects, the translation components across language switches, and the
 * tween, combo, vanish and shrink effect objects. Played clips are checked through the console
 * lines that Capture collects, and time passes through the wait command.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ComponentTests : JobTest
{
    [Fact]
    public void MusicLoopsAfterTheIntroCrossfadesAndFadesOut()
    {
        AudioControl a = AudioControl.aControl;
        AudioSource[] sources = a.GetComponents<AudioSource>();
        // Sources 1 and 2 are the two loop channels followed here; source 0 is never read.
        AudioSource loopA = sources[1], loopB = sources[2];
        string log = Capture(() =>
        {
            Call("AudioControl.LoadBgmIntroClip 0");
            Call("AudioControl.LoadBgmClip 0 0");
            Call("AudioControl.LoadBgmClip 1 1");
            Call("AudioControl.PlayBgmIntro");
            Call("AudioControl.PlayMusicAllChannel");
            Run("wait 1.5");
        });
        // Only the intro plays in the first 1.5 s, and both loops start within the next 0.6 s.
        Assert.Equal("♪ bgm_intro", log.Trim());
        log = Capture(() => Run("wait 0.6"));
        Assert.Equal(new[] { "♪ bgm_loop_A", "♪ bgm_loop_B" }, log.Trim().Split(Environment.NewLine));

        // Switching to channel 1 over 1 s leaves channel 0 at volume 0 and channel 1 at 1.
        // SetMusicChannelVolume takes effect at once, with no wait.
        Call("AudioControl.SwitchMusicChannel 1 1");
        Run("wait 1");
        Assert.Equal(new[] { 0f, 1f }, new[] { loopA.volume, loopB.volume });
        Call("AudioControl.SetMusicChannelVolume 0 0.5");
        Assert.Equal(0.5f, loopA.volume);

        // After a 1 s fade the loops are stopped, not only silent.
        Call("AudioControl.FadeOutMusicAllChannel 1");
        Run("wait 1");
        Assert.Equal(0f, loopB.volume);
        Assert.False(loopA.isPlaying || loopB.isPlaying);

        // Each entry pairs a play call with the clip line it must print. PlayMatchConnect(7)
        // prints connect_8, so the clip number is one above the index.
        var sfx = new (Action play, string clip)[]
        {
            (a.PlaySatfRise, "satf_rise"), (a.PlaySatfDrop, "satf_drop"), (a.PlayFundIn, "fund_in"), (a.PlayFundOut, "fund_out"),
            (() => a.PlayMatchConnect(7), "connect_8"), (a.PlayMatchCancel, "match_cancel"), (a.PlayVanish_Type01, "vanish_type_01"),
            (a.PlayVanish_Type11, "vanish_type_11"), (a.PlayShrink_Type11, "shrink_type_11"), (a.PlayShrink_Type12, "shrink_type_12"),
            (a.PlayExplode_Type13, "explode_type_13"),
        };
        Assert.All(sfx, s => Assert.Equal("♪ " + s.clip, Capture(s.play).Trim()));
    }

    [Fact]
    public void TranslationComponentsFollowTheSelectedLanguage()
    {
        Text title = Menu().transform.Find("Title").Find("Text").GetComponent<Text>();
        UILabel label = Object.FindObjectOfType<UILabel>();
        MultiLanguageExample multi = Object.FindObjectOfType<MultiLanguageExample>();
        Assert.Equal("Welcome", title.text);
        Assert.Equal("Welcome", label.text);
        Assert.Equal("Bienvenido", multi.welcomeEs.text);
        Assert.Equal("Welcome", multi.welcomeEn.text);
        Assert.Equal("♪ welcome_en-US", Capture(() => Call("AudioTranslation.Play")).Trim());

        // With ignore set, the title keeps Welcome through the switch while the label follows it.
        // The example's per-language texts stay fixed.
        title.GetComponent<TranslationInfo>().ignore = true;
        Call("TranslationEngine.SelectLanguage es-AR");
        Assert.Equal("Welcome", title.text);
        Assert.Equal("Bienvenido", label.text);
        Assert.Equal("♪ welcome_es-AR", Capture(() => Call("AudioTranslation.Play")).Trim());

        // For fr-FR, Play prints no clip line at all.
        Call("TranslationEngine.SelectLanguage fr-FR");
        Assert.DoesNotContain("♪", Capture(() => Call("AudioTranslation.Play")));
    }

    [Fact]
    public void TransitionsAndEffectsRunTheirCourse()
    {
        GeneralTransition t = new GameObject("Tween").AddComponent<GeneralTransition>();
        t.posB = new Vector3(2f, 4f, 0f);
        t.rotB = new Vector3(0f, 0f, 90f);
        t.scaleA = Vector3.one;
        t.scaleB = Vector3.one * 2f;
        t.alphaA = 1f;
        t.disableOnceFadeToA = true;
        // Each Start call tweens toward B, and 1.1 s is enough time to arrive. alphaB is not set
        // here, and the fade ends at 0.
        t.StartMovingToB();
        t.StartRotatingToB();
        t.StartResizingToB();
        t.StartFadingToB();
        Run("wait 1.1");
        Assert.Equal(t.posB, t.transform.position);
        Assert.Equal(t.rotB, t.transform.eulerAngles);
        Assert.Equal(t.scaleB, t.transform.localScale);
        Assert.Equal(0f, t.GetComponent<CanvasGroup>().alpha);
        // posA was never set, so the object returns to the origin. Once the fade reaches A,
        // disableOnceFadeToA deactivates it.
        t.StartMovingToA();
        t.StartFadingToA();
        Run("wait 1.1");
        Assert.Equal(Vector3.zero, t.transform.position);
        Assert.False(t.gameObject.activeSelf);

        GameObject combo = Object.Instantiate(Gp.octaveComboFxPrefab);
        GameObject vanish = Object.Instantiate(Gp.vanishParPrefab[0]);
        GameObject shrink = Object.Instantiate(Gp.shrinkParPrefab[0]);
        shrink.GetComponent<ParticleSystem>().Play();
        Run("wait 0.25");
        Assert.Equal(Vector3.one, combo.transform.localScale);
        Assert.Equal("Combo!", combo.transform.Find("Text").GetComponent<Text>().text);
        // Scheduling destruction stops the particles at once. At 1.45 s the combo is mid-fade, and
        // all three objects are destroyed by 2.05 s.
        shrink.GetComponent<ShrinkControl>().ScheduleDestroySelf();
        Assert.False(shrink.GetComponent<ParticleSystem>().isPlaying);
        Run("wait 1.2");
        Assert.InRange(combo.GetComponent<CanvasGroup>().alpha, 0.1f, 0.9f);
        Assert.True(vanish && shrink);
        Run("wait 0.6");
        Assert.True(combo == null && vanish == null && shrink == null);
    }
}
