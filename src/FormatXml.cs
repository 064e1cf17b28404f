/*
 * Holds only a single flag and has no behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class FormatXml : MonoBehaviour {
    public bool notImplementedYet = true;
}
