/*
 * Serializable best-result record: a name, score, height and time.
 */
using UnityEngine;

[System.Serializable]
public class PlayerBestRecordData
{
    public string name;
    public int score;
    public float height;
    public float time;
}
