/*
 * Plays a clip chosen by the translation engine's current language, using the AudioSource on the
 * same object.
 */
using System;
using UnityEngine;
using Translation;

public class AudioTranslation : MonoBehaviour, ITranslatable {
    
    [Serializable] public class Translatable {
        public AudioClip translatable;
        public string language = "en-US";
    }
    
    public Translatable[] items;
    public float volume = 1;

    void Start() {
        // Volume is clamped to the range 0 to 1 once, at start.
        if (volume < 0) volume = 0;
        if (volume > 1) volume = 1;
    }


    public AudioClip GetAudioClip() {
       string language = TranslationEngine.Instance.Language;

       // Returns the first item whose language tag exactly matches the engine's language, or null
       // if none does, in which case Play stays silent.
       foreach (Translatable item in items)
           if (item.language.Equals(language)) return item.translatable;

       return null;
    }
    
    
    public void Play() {
        AudioClip audioClip = GetAudioClip();
        if (audioClip != null) GetComponent<AudioSource>().PlayOneShot(audioClip, volume);
    }

    public void Translate() {
    }
}
