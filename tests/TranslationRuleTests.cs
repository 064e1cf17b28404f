/*
 * Tests the translation layer: CSV dictionaries with per-file headers and language fallback,
 * automatic translation of braced UI texts, and platform-specific file overrides. The CSV files
 * are written into the per-test config directory that SceneTest sets, so they are deleted along
 * with the saves when each test ends.
 */
using System;
using System.IO;
using Translation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TranslationRuleTests : SceneTest
{
    static string Csv(string name, params string[] lines)
    {
        // XDG_CONFIG_HOME is the fresh temporary directory set by the SceneTest constructor.
        string dir = Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), "csv");
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, name);
        File.WriteAllLines(path, lines);
        return path;
    }

    [Fact]
    public void TranslatorReadsEachFilesHeaderFallsBackToTheFirstLanguageAndClonesApart()
    {
        // Each file carries its own column order. The "short" row fills only the first language
        // column.
        string a = Csv("a.csv", "key;fr-FR;en-US;es-AR", "hello;Bonjour;Hello;Hola", "short;Court");
        string b = Csv("b.csv", "key;es-AR;en-US", "bye;Chau;Bye");
        var translator = new Translator(new[] { a, b }, ";");

        // Each file's header is read on its own, so "bye" comes from the second column of b. A
        // missing cell or missing key yields an empty string.
        translator.LoadDictionary("en-US");
        Assert.Equal("Hello", translator["hello"]);
        Assert.Equal("Bye", translator["bye"]);
        Assert.Equal("", translator["short"]);
        Assert.Equal("", translator["missing"]);

        // de-DE is in neither header, so each file falls back to its own first language: French
        // for a, Spanish for b.
        translator.LoadDictionary("de-DE");
        Assert.Equal("Bonjour", translator["hello"]);
        Assert.Equal("Chau", translator["bye"]);
        Assert.Equal("Court", translator["short"]);

        // The clone keeps its own loaded language, so reloading either translator does not affect
        // the other.
        Translator clone = translator.Clone();
        clone.LoadDictionary("es-AR");
        Assert.Equal("Hola", clone["hello"]);
        Assert.Equal("Bonjour", translator["hello"]);
        translator.LoadDictionary("en-US");
        Assert.Equal("Hola", clone["hello"]);
    }

    [Fact]
    public void BracedTextsAreCapturedAndRetranslatedAndIgnoredOnesLeftAlone()
    {
        var root = new GameObject("Test UI");
        Text Add(string name, string text)
        {
            var go = new GameObject(name);
            go.transform.parent = root.transform;
            Text label = go.AddComponent<Text>();
            label.text = text;
            return label;
        }
        // Only non-empty braced texts are captured. "{}" and unbraced text stay as they are, and
        // the ignored "{combo}" keeps its literal text.
        Text welcome = Add("Welcome", "{welcome}"), plain = Add("Plain", "Score"), braces = Add("Braces", "{}");
        Text kept = Add("Kept", "{combo}"), hidden = Add("Hidden", "{NoName}");
        TranslationInfo keptInfo = kept.gameObject.AddComponent<TranslationInfo>();
        keptInfo.key = "combo";
        keptInfo.ignore = true;
        hidden.gameObject.SetActive(false);
        root.AddComponent<UguiAutoTranslation>();
        // One frame lets the auto-translation component scan the hierarchy. The inactive "Hidden"
        // label is translated too.
        Host.Frame();

        Assert.Equal("Welcome", welcome.text);
        Assert.Equal("welcome", welcome.GetComponent<TranslationInfo>().key);
        Assert.Equal("No Name", hidden.text);
        Assert.Equal("Score", plain.text);
        Assert.Equal("{}", braces.text);
        Assert.Equal("{combo}", kept.text);

        TranslationEngine.Instance.SelectLanguage("es-AR");
        Assert.Equal("Bienvenido", welcome.text);
        Assert.Equal("Sin Nombre", hidden.text);
        // A UILabel found in the scene shows the same translated text.
        Assert.Equal("Bienvenido", UnityEngine.Object.FindObjectOfType<UILabel>().text);
        Assert.Equal("{combo}", kept.text);

        // Setting ignore after capture freezes the welcome label in its current language, while
        // other labels still switch.
        welcome.GetComponent<TranslationInfo>().ignore = true;
        TranslationEngine.Instance.SelectLanguage("en-US");
        Assert.Equal("Bienvenido", welcome.text);
        Assert.Equal("No Name", hidden.text);
    }

    [Fact]
    public void FileReferenceForTheRunningPlatformReplacesTheFile()
    {
        string main = Csv("main.csv", "key;en-US", "hello;main");
        string other = Csv("other.csv", "key;en-US", "hello;other");
        string linux = Csv("linux.csv", "key;en-US", "hello;linux");
        string extra = Csv("extra.csv", "key;en-US", "more;extra");
        Translator Engine(params (EPlatform[] platforms, string path)[] references)
        {
            var go = new GameObject("Engine");
            FormatCsv format = go.AddComponent<FormatCsv>();
            format.filename = main;
            format.additionalFiles = new[] { extra };
            foreach (var (platforms, path) in references)
            {
                FileReference reference = go.AddComponent<FileReference>();
                reference.platforms = platforms;
                reference.pathOrUrl = path;
            }
            // The engine is added after the FormatCsv and FileReference components, and its
            // translator is returned.
            return go.AddComponent<TranslationEngine>().Trans;
        }

        // The LinuxPlayer reference, given as a file URL, replaces the main file, while the
        // additional file still loads.
        Translator byUrl = Engine((new[] { EPlatform.WindowsPlayer }, other), (new[] { EPlatform.LinuxPlayer }, new Uri(linux).AbsoluteUri));
        Assert.Equal("linux", byUrl["hello"]);
        Assert.Equal("extra", byUrl["more"]);
        // A reference that lists several platforms applies when any one of them matches.
        // LinuxEditor does not match here, so the main file stays.
        Assert.Equal("other", Engine((new[] { EPlatform.Android, EPlatform.LinuxPlayer }, other))["hello"]);
        Assert.Equal("main", Engine((new[] { EPlatform.LinuxEditor, EPlatform.WebGLPlayer }, other))["hello"]);
    }
}
