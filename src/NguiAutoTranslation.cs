/*
 * Asks the translation engine to translate NGUI content on this object at Start, and again
 * whenever Reload is called.
 */
using UnityEngine;

public class NguiAutoTranslation : MonoBehaviour {
    public bool recursive = true;
    public bool includeInactive = true;

    void Start() {
        TranslationEngine.Instance.AutoTranslateNgui(gameObject, recursive, includeInactive);
    }

    public void Reload() {
        TranslationEngine.Instance.AutoTranslateNgui(gameObject, recursive, includeInactive);
    }
}
