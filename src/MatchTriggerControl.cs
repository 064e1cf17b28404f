/*
 * Keeps the parent MatchableControl's neighborMatchable list in step with 2D trigger contacts: a
 * matchable whose collider enters this trigger is added once, and it is removed when it leaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchTriggerControl : MonoBehaviour
{
    private MatchableControl parentMatchable;

    void Awake()
    {
        // Assumes this trigger sits on a direct child of a matchable, because the list it edits
        // belongs to the parent.
        parentMatchable = transform.parent.GetComponent<MatchableControl>();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The Contains check keeps each neighbor in the list at most once, even if
        // OnTriggerEnter2D fires for it again.
        if (other.GetComponent<MatchableControl>() != null && !parentMatchable.neighborMatchable.Contains(other.GetComponent<MatchableControl>()))
        {
            parentMatchable.neighborMatchable.Add(other.GetComponent<MatchableControl>());
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.GetComponent<MatchableControl>() != null && parentMatchable.neighborMatchable.Contains(other.GetComponent<MatchableControl>()))
        {
            parentMatchable.neighborMatchable.Remove(other.GetComponent<MatchableControl>());
        }
    }
}
