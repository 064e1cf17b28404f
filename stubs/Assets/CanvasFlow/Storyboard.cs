// Stand-in for the CanvasFlow asset: a Storyboard presents its first canvas, a fresh instance of
// the canvas prefab that the host gives it, in place of the one presented before.
using UnityEngine;

namespace P7.CanvasFlow
{
    public class Storyboard : MonoBehaviour
    {
        public GameObject canvasPrefab;
        GameObject presented;

        public void Present()
        {
            if (presented != null) Destroy(presented);
            presented = Instantiate(canvasPrefab, transform);
        }
    }
}
