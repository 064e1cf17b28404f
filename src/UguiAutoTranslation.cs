/*
 * Asks the translation engine to translate uGUI content on this object at Start, and again
 * whenever Reload is called.
 */
using UnityEngine;

public class UguiAutoTranslation : MonoBehaviour {
    public bool recursive = true;
    public bool includeInactive = true;

    void Start() {
        TranslationEngine.Instance.AutoTranslateUgui(gameObject, recursive, includeInactive);
    }

    public void Reload() {
        TranslationEngine.Instance.AutoTranslateUgui(gameObject, recursive, includeInactive);
    }
}
