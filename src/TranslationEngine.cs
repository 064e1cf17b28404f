using System;
using System.IO;
using System.Linq;
using Translation;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's translation engine. It reads the files named by the FormatCsv beside it, where a
/// FileReference for the running platform replaces the main file, and translates "{key}" texts.
/// </summary>
public class TranslationEngine : MonoBehaviour
{
    public static TranslationEngine Instance;
    public Translator Trans;
    public string Language = "en-US";

    void Awake()
    {
        Instance = this;

        FormatCsv format = GetComponent<FormatCsv>();
        string main = format.filename;
        foreach (FileReference reference in GetComponents<FileReference>())
        {
            if (reference.platforms.Any(p => p.ToString() == Application.platform.ToString()))
            {
                main = reference.pathOrUrl.StartsWith("file:") ? new Uri(reference.pathOrUrl).LocalPath : reference.pathOrUrl;
                break;
            }
        }
        string[] files = new[] { main }.Concat(format.additionalFiles ?? new string[0])
            .Select(f => Path.Combine(Application.streamingAssetsPath, f)).ToArray();

        Trans = new Translator(files, format.delimiter);
        Trans.LoadDictionary(Language);
    }

    /// <summary>
    /// Loads the language, then re-translates the scene's auto-translated texts and translatables.
    /// </summary>
    public void SelectLanguage(string languageCode)
    {
        Trans.LoadDictionary(languageCode);
        Language = languageCode;

        foreach (UguiAutoTranslation auto in FindObjectsOfType<UguiAutoTranslation>())
        {
            auto.Reload();
        }
        foreach (NguiAutoTranslation auto in FindObjectsOfType<NguiAutoTranslation>())
        {
            auto.Reload();
        }
        foreach (ITranslatable translatable in FindObjectsOfType<MonoBehaviour>().OfType<ITranslatable>())
        {
            translatable.Translate();
        }
    }

    public void AutoTranslateUgui(GameObject root, bool recursive, bool includeInactive)
    {
        Text[] texts = recursive ? root.GetComponentsInChildren<Text>(includeInactive) : root.GetComponents<Text>();
        foreach (Text text in texts)
        {
            text.text = Translated(text.gameObject, text.text);
        }
    }

    public void AutoTranslateNgui(GameObject root, bool recursive, bool includeInactive)
    {
        UILabel[] labels = recursive ? root.GetComponentsInChildren<UILabel>(includeInactive) : root.GetComponents<UILabel>();
        foreach (UILabel label in labels)
        {
            label.text = Translated(label.gameObject, label.text);
        }
    }

    /// <summary>
    /// A "{key}" text gets a TranslationInfo with that key; a text with a TranslationInfo gets its
    /// key's text unless the info says ignore.
    /// </summary>
    private string Translated(GameObject owner, string text)
    {
        TranslationInfo info = owner.GetComponent<TranslationInfo>();
        if (info == null)
        {
            if (!(text.Length > 2 && text.StartsWith("{") && text.EndsWith("}")))
            {
                return text;
            }
            info = owner.AddComponent<TranslationInfo>();
            info.key = text.Substring(1, text.Length - 2);
        }
        return info.ignore ? text : Trans[info.key];
    }
}
