using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShrinkControl : MonoBehaviour
{
    private ParticleSystem shrinkParticle;
    public float extraLife = 1.0f;
    // Start is called before the first frame update
    void Start()
    {
        shrinkParticle = gameObject.GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Stops emitting, then waits one particle lifetime plus extraLife so live particles finish
    /// before the object is destroyed.
    /// </summary>
    public void ScheduleDestroySelf()
    {
        shrinkParticle.Stop();
        StartCoroutine(DestroySelf());
    }

    private IEnumerator DestroySelf()
    {
        yield return new WaitForSeconds(shrinkParticle.main.startLifetime.constant + extraLife);
        Destroy(gameObject);
    }
}
