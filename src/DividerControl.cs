using UnityEngine;

/// <summary>
/// Watches a falling divider and, once it stops dropping, pins it into the pit and reports its
/// height once.
/// </summary>
public class DividerControl : MonoBehaviour
{
    public bool hasStopped;
    /// <summary>
    /// Starts at infinity so the first frame's position is never treated as rising.
    /// </summary>
    private float previousPosY = Mathf.Infinity;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(!hasStopped)
        {
            Vector3 currPos = gameObject.transform.position;

            // Not moving lower while time runs means it has landed, or bounced off what it landed
            // on; it is set back to the lowest height seen.
            if(currPos.y >= previousPosY && Time.deltaTime > 0f)
            {
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, previousPosY, gameObject.transform.position.z);
                gameObject.transform.parent = GameplayControl.gpControl.pitGt.transform;
                if(gameObject.GetComponent<Rigidbody2D>() != null)
                {
                    // Removing the body ends physics so the divider stays where it was pinned.
                    Destroy(gameObject.GetComponent<Rigidbody2D>());
                }

                SendClearSignal();
            }
            else
            {
                previousPosY = gameObject.transform.position.y;
            }
            
        }
    }

    void SendClearSignal()
    {
        // Guards against reporting the same divider twice.
        if(!hasStopped)
        {
                GameplayControl.gpControl.ShowReport(gameObject.transform.position.y);
                hasStopped = true;
        }
        
    }
}
