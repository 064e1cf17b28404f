/*
 * Per-object data that gives a translation key and a flag to skip the object.
 */
using UnityEngine;

public class TranslationInfo : MonoBehaviour {
    public bool ignore;
    public string key = string.Empty;
}
