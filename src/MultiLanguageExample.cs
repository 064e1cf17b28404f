using Translation;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Sets two labels from the same key, one per language.
/// </summary>
public class MultiLanguageExample : MonoBehaviour {

    public Text welcomeEs;
    public Text welcomeEn;    


    void Start() {
        //Test of translation in Spanish
        Translator Translator = TranslationEngine.Instance.Trans.Clone();
        // A lookup returns text from whichever dictionary was last loaded on this translator.
        Translator.LoadDictionary("es-AR");
        welcomeEs.text = Translator["welcome"];

        //Test of translation in English
        Translator.LoadDictionary("en-US");
        welcomeEn.text = Translator["welcome"];
    }

}
