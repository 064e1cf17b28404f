/*
 * Drives one matchable piece after it has been dispatched. Coroutines wait a delay and then either
 * vanish the piece with a particle effect or start a timed scale, which Update animates frame by
 * frame. When a scale finishes, a type-13 piece explodes and removes nearby non-13 pieces, each of
 * which scores through ExplodeSelfOnly. Other types stop their scale particle, and they are greyed
 * out and flagged isTooSmall if they are now smaller than minMatchSize. Effect prefabs come from
 * arrays on the GameplayControl singleton, indexed by type code, and score changes go to
 * DataManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatchableControl : MonoBehaviour
{
    /// <summary>
    /// Selects the prefab index, sound and scoring in the switches. The codes handled there are 1,
    /// 11, 12 and 13, plus 99 for vanish; any other code only logs.
    /// </summary>
    public int typeCode;
    /// <summary>
    /// MatchTriggerControl trigger callbacks on a child object fill and empty this list, and they
    /// hold each neighbor at most once.
    /// </summary>
    public List<MatchableControl> neighborMatchable; //Personal Neighbor List

    /// <summary>
    /// DelayedScale sets these scale-animation fields together, and Update reads them while
    /// isScaling is true.
    /// </summary>
    private Vector3 originalScale;
    private Vector3 targetScale;
    private float scaleDuration;
    private float scaleStartTime;
    public bool isScaling;
    /// <summary>
    /// Particle system of the latest scale. DelayedDestroyShrinkPar clears it only if no newer
    /// scale has replaced it.
    /// </summary>
    public ParticleSystem currScalePar;

    /// <summary>
    /// Set when a finished scale leaves the x scale below minMatchSize. Nothing in this class
    /// clears it.
    /// </summary>
    public bool isTooSmall;
    public bool isScheduled;
    /// <summary>
    /// Points added to the current score by type 11 on vanish or scale, and by type 13 on scale.
    /// </summary>
    public int scheduledScore;
    // Start is called before the first frame update
    void Start()
    {
        isScaling = false;
        isScheduled = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (isScaling)
        {
            // Fraction of the duration that has elapsed. For example, a scale started at 2.0 s
            // with a 0.5 s duration gives 0.5 at 2.25 s. SmoothStep clamps the fraction, so the
            // scale lands exactly on targetScale once it passes 1.
            float timeFraction = (Time.time - scaleStartTime) / scaleDuration;
            transform.localScale = Vector3.Lerp(originalScale, targetScale, Mathf.SmoothStep(0, 1, timeFraction));
            if (timeFraction >= 1.0f)
            {
                isScaling = false;
                // Type 13 skips the particle cleanup and explodes instead, which destroys the
                // piece.
                if (typeCode == 13)
                {
                    ExplodeAndClearNeighbor();
                }
                else
                {
                    currScalePar.Stop();
                    StartCoroutine(DelayedDestroyShrinkPar());
                    // Only the x component is compared against minMatchSize.
                    if (transform.localScale.x < GameplayControl.gpControl.minMatchSize)
                    {
                        isTooSmall = true;
                        GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
                    }
                }
            }
        }
    }

    IEnumerator DelayedDestroyShrinkPar()
    {
        // A new scale may replace currScalePar during the wait; only this scale's particle goes.
        ParticleSystem shrinkPar = currScalePar;
        // Waits one constant particle lifetime so emitted particles can play out. Destroy then
        // removes the ParticleSystem component, not its GameObject.
        yield return new WaitForSeconds(shrinkPar.main.startLifetime.constant);
        Destroy(shrinkPar);
        if (currScalePar == shrinkPar)
        {
            currScalePar = null;
        }
    }

    //AFTER TARGET SHAPE DISPATCH
    public void StartDelayedVanish(float delayTime)
    {
        StartCoroutine(DelayedVanish(delayTime));
    }

    /// <summary>
    /// After the delay, spawns the type's vanish prefab at the current position and destroys this
    /// piece. Only type 11 plays a sound and adds scheduledScore.
    /// </summary>
    IEnumerator DelayedVanish(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        GameObject vpPrefab = null;
        switch (typeCode)
        {
            case 1:
                vpPrefab = GameplayControl.gpControl.vanishParPrefab[0];
                break;
            case 11:
                vpPrefab = GameplayControl.gpControl.vanishParPrefab[1];
                AudioControl.aControl.PlayVanish_Type11();
                DataManager.dManager.AdjustCurrScore(scheduledScore);
                break;
            case 12:
                vpPrefab = GameplayControl.gpControl.vanishParPrefab[2];
                break;
            case 13:
                vpPrefab = GameplayControl.gpControl.vanishParPrefab[3];
                break;
            case 99:
                vpPrefab = GameplayControl.gpControl.vanishParPrefab[4];
                break;
            default:
                Debug.Log("Invalid matchable type code");
                break;
        }

        GameObject vanishParticle = Instantiate(vpPrefab);
        vanishParticle.transform.position = gameObject.transform.position;
        Destroy(gameObject);
    }

    //AFTER TARGET SHAPE DISPATCH
    public void StartDelayedScale(float delayTime, float newScaleDuration, float scaleRatio)
    {
        StartCoroutine(DelayedScale(delayTime, newScaleDuration, scaleRatio));
    }

    /// <summary>
    /// After the delay, spawns the type's particle and records the base scale, target scale and
    /// start time so Update can animate. For example, localScale 1 with scaleRatio 0.6 targets 0.6.
    /// </summary>
    IEnumerator DelayedScale(float delayTime, float newScaleDuration, float scaleRatio)
    {
        yield return new WaitForSeconds(delayTime);

        GameObject spPrefab = null;
        switch (typeCode)
        {
            case 1:
                spPrefab = GameplayControl.gpControl.shrinkParPrefab[0];
                break;
            case 11:
                spPrefab = GameplayControl.gpControl.shrinkParPrefab[1];
                AudioControl.aControl.PlayShrink_Type11();
                DataManager.dManager.AdjustCurrScore(scheduledScore);
                break;
            case 12:
                spPrefab = GameplayControl.gpControl.shrinkParPrefab[2];
                break;
            case 13:
                // Type 13 takes its particle from growParPrefab. That particle is left unparented
                // and is not started here.
                spPrefab = GameplayControl.gpControl.growParPrefab[3];
                AudioControl.aControl.PlayExplode_Type13();
                DataManager.dManager.AdjustCurrScore(scheduledScore);
                break;
            default:
                Debug.Log("Invalid matchable type code");
                break;
        }

        GameObject scaleParticle = Instantiate(spPrefab);
        scaleParticle.transform.position = gameObject.transform.position;
        currScalePar = scaleParticle.GetComponent<ParticleSystem>();
        if (typeCode != 13) //Set the scaleParticle as a child while scaling
        {
            // Parenting makes the particle follow, and scale with, the piece during the animation.
            scaleParticle.transform.parent = gameObject.transform;
            currScalePar.Play();
        }

        // The base is read when the delay ends, so successive scales compound: two scales of 0.5
        // give 0.25.
        originalScale = transform.localScale;
        targetScale = transform.localScale * scaleRatio;
        scaleDuration = newScaleDuration;
        scaleStartTime = Time.time;
        isScaling = true;
        isScheduled = false;
    }

    /// <summary>
    /// Both the effect radius and the hit radius grow with the x scale. For example, a
    /// ccExplodeRadius of 2 at scale 0.5 casts a circle of radius 1.
    /// </summary>
    public void ExplodeAndClearNeighbor()
    {
        GameObject explodeParticle = Instantiate(GameplayControl.gpControl.explodeParPrefab[3]);
        explodeParticle.transform.position = gameObject.transform.position;
        var sh = explodeParticle.GetComponent<ParticleSystem>().shape;
        sh.radius = GameplayControl.gpControl.psExplodeRadius * transform.localScale.x;

        // With Vector2.zero as the direction, the cast does not travel, so the hits are the
        // colliders the circle covers where it stands.
        RaycastHit2D[] hits = Physics2D.CircleCastAll(gameObject.transform.position, GameplayControl.gpControl.ccExplodeRadius * transform.localScale.x, Vector2.zero);
        if (hits.Length > 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                MatchableControl mc = hits[i].transform.GetComponent<MatchableControl>();
                if (mc != null)
                {
                    // Type-13 pieces are skipped, including this one if its own collider is hit,
                    // so explosions do not chain.
                    if (mc.typeCode == 13)
                        continue;
                    mc.ExplodeSelfOnly();
                }
            }
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Awards basicScore_Type13 times a multiplier, rounded; the multiplier depends on whether this
    /// piece is type 99. For example, 100 × 1.5 gives 150. The piece is then replaced by an
    /// explosion effect.
    /// </summary>
    public void ExplodeSelfOnly()
    {
        GameObject currExplodePrefab;
        if (typeCode == 99)
        {
            currExplodePrefab = GameplayControl.gpControl.explodeParPrefab[4];

            DataManager.dManager.AdjustCurrScore(Mathf.RoundToInt(GameplayControl.gpControl.basicScore_Type13 * GameplayControl.gpControl.explodeMultiplier_Type99));
        }
        else
        {
            currExplodePrefab = GameplayControl.gpControl.explodeParPrefab[0];

            DataManager.dManager.AdjustCurrScore(Mathf.RoundToInt(GameplayControl.gpControl.basicScore_Type13 * GameplayControl.gpControl.explodeMultiplier_Non99));
        }

        GameObject explodeParticle = Instantiate(currExplodePrefab);
        explodeParticle.transform.position = gameObject.transform.position;
        Destroy(gameObject);
    }
}
