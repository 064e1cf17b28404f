/*
 * Holds settings for CSV translation files: the main file, any extra files and the delimiter.
 */
using System;
using UnityEngine;

[Serializable]
public class FormatCsv : MonoBehaviour {
    public string[] additionalFiles;
    public string delimiter = ";";
    public string filename = "translation.csv";
}
