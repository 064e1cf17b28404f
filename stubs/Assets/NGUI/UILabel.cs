// Stand-in for the NGUI asset's UILabel: a label with a text.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
}
