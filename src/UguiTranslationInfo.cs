/*
 * A subclass that adds nothing to TranslationInfo; it is marked obsolete, so the compiler warns
 * wherever it is used.
 */
using UnityEngine;

[System.Obsolete("Please, use TranslationInfo instead of UguiTranslationInfo")]
public class UguiTranslationInfo : TranslationInfo {}
