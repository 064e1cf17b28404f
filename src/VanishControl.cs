using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One-shot effect that emits emitNumber particles at start. It destroys itself after the lifetime
/// plus extraLife, for example 1.5s + 1.0s = 2.5s.
/// </summary>
public class VanishControl : MonoBehaviour
{
    private ParticleSystem vanishParticle;

    public int emitNumber = 20;
    public float extraLife = 1.0f;
    // Start is called before the first frame update
    void Start()
    {
        vanishParticle = gameObject.GetComponent<ParticleSystem>();
        vanishParticle.Emit(emitNumber);
        StartCoroutine(DestroySelf());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator DestroySelf()
    {
        yield return new WaitForSeconds(vanishParticle.main.startLifetime.constant + extraLife);
        Destroy(gameObject);
    }
}
