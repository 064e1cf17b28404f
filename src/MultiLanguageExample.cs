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
        Translator translator = TranslationEngine.Instance.Trans.Clone();
        // A lookup returns text from whichever dictionary was last loaded on this translator.
        translator.LoadDictionary("es-AR");
        welcomeEs.text = translator["welcome"];

        //Test of translation in English
        translator.LoadDictionary("en-US");
        welcomeEn.text = translator["welcome"];
    }

}
