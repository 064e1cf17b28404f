/*
 * On creation, keeps the MatchableControl found on its parent; Start and Update are empty.
 */
using UnityEngine;

public class ExplodeTriggerControl : MonoBehaviour
{
    MatchableControl parentMatchable;
    
    void Awake()
    {
        parentMatchable = transform.parent.GetComponent<MatchableControl>();
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

}
