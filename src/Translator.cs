using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Translation
{
    /// <summary>
    /// A component that SelectLanguage asks to translate itself.
    /// </summary>
    public interface ITranslatable
    {
        void Translate();
    }

    /// <summary>
    /// The platforms a FileReference is for; the names are those of RuntimePlatform.
    /// </summary>
    public enum EPlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer,
        LinuxEditor,
        WebGLPlayer,
    }

    /// <summary>
    /// One language's texts, read from delimited files whose first line is "key" and the language
    /// codes, and each further line a key and its texts in those languages.
    /// </summary>
    public class Translator
    {
        private readonly string[] files;
        private readonly string delimiter;
        private Dictionary<string, string> dictionary = new Dictionary<string, string>();

        public Translator(string[] files, string delimiter)
        {
            this.files = files;
            this.delimiter = delimiter;
        }

        /// <summary>
        /// The loaded language's text for the key; "" and a warning for a missing key.
        /// </summary>
        public string this[string key]
        {
            get
            {
                if (dictionary.TryGetValue(key, out string text))
                {
                    return text;
                }
                Debug.LogWarning("No translation for key: " + key);
                return string.Empty;
            }
        }

        /// <summary>
        /// A translator of the same files whose loads leave this one's dictionary alone.
        /// </summary>
        public Translator Clone()
        {
            return new Translator(files, delimiter);
        }

        /// <summary>
        /// Loads the language's column from every file; a code a file lacks gives a warning and that
        /// file's first language.
        /// </summary>
        public void LoadDictionary(string languageCode)
        {
            Dictionary<string, string> loaded = new Dictionary<string, string>();
            foreach (string file in files)
            {
                string[] lines = File.ReadAllLines(file);
                string[] header = lines[0].Split(delimiter);
                int column = Array.IndexOf(header, languageCode, 1);
                if (column < 0)
                {
                    Debug.LogWarning("No language " + languageCode + " in " + file + "; using " + header[1]);
                    column = 1;
                }
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] cells = lines[i].Split(delimiter);
                    if (cells.Length > column)
                    {
                        loaded[cells[0]] = cells[column];
                    }
                }
            }
            dictionary = loaded;
        }
    }
}
