// Stand-in for the 2DxFX asset's edge-colour effect: the outline that marks a chained shape.
using UnityEngine;

public class _2dxFX_EdgeColor : MonoBehaviour
{
    public Color _Color;
}
