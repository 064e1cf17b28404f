/*
 * Holds a path or URL along with the platforms it applies to, and has no behaviour of its own.
 */
using System;
using UnityEngine;
using Translation;

[Serializable]
public class FileReference : MonoBehaviour {
    public EPlatform[] platforms;
    public string pathOrUrl = string.Empty;
}
