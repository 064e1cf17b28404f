/*
 * Drives four independent two-endpoint tweens on one object: alpha, position, Euler rotation and
 * scale, each with its own A and B values, durations, state and start time. Calling a StartXToB or
 * StartXToA method records Time.time and switches that track into a moving state, and Update then
 * eases the value between the endpoints every frame until the elapsed fraction reaches 1, when the
 * track settles at its endpoint. A track returning to A can deactivate the target object on
 * arrival. Other scripts reposition endpoints and chain these calls to build longer motions.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralTransition : MonoBehaviour
{
	/// <summary>
	/// UI fades through a CanvasGroup's alpha, Sprite through the alpha channel of a
	/// SpriteRenderer's color.
	/// </summary>
	public enum FadeType
	{
		UI,
		Sprite,
	}
	/// <summary>
	/// Each track cycles StayingAtA, GoingToB, StayingAtB, GoingToA; only the two Going states are
	/// animated by Update.
	/// </summary>
	public enum FadeState
	{
		StayingAtA,
		GoingToB,
		StayingAtB,
		GoingToA,
	}
	public enum MoveState
	{
		StayingAtA,
		GoingToB,
		StayingAtB,
		GoingToA,
	}
	public enum RotateState
	{
		StayingAtA,
		GoingToB,
		StayingAtB,
		GoingToA,
	}
	public enum ResizeState
	{
		StayingAtA,
		GoingToB,
		StayingAtB,
		GoingToA,
	}
	/// <summary>
	/// The object that is switched off when a track with its disable flag set finishes returning to
	/// A; defaults to this object.
	/// </summary>
	public GameObject 				thisGameObject;
	public FadeType 				currFadeType;
	public CanvasGroup 				thisCanvasGroup;
	public SpriteRenderer 			thisSpriteRenderer;
	public float 					durationFadeToB 		= 1.0f;
	public float 					durationFadeToA 		= 1.0f;
	/// <summary>
	/// Alpha at the A and B ends, on a 0 to 1 scale for both CanvasGroup and color alpha.
	/// </summary>
	public float 					alphaA;
	public float 					alphaB;
	public bool 					disableOnceFadeToA;
	public FadeState				currFadeState;
	/// <summary>
	/// Time.time when the current fade leg began; progress is measured from here.
	/// </summary>
	private float 					fadeStartTime;
	
	public Transform 				thisTransform;
	public float 					durationMoveToB 		= 1.0f;
	public float 					durationMoveToA 		= 1.0f;
	/// <summary>
	/// Chooses whether posA and posB are read as local or world positions.
	/// </summary>
	public bool 					isLocalPos;
	public Vector3 					posA;
	public Vector3 					posB;
	public bool 					disableOnceMoveToA;
	public MoveState				currMoveState;
	private float 					moveStartTime;
	
	public float 					durationRotateToB 		= 1.0f;
	public float 					durationRotateToA 		= 1.0f;
	public bool 					isLocalRot;
	/// <summary>
	/// Euler angles in degrees; they are lerped component by component, so going from 350 to 10 on
	/// one axis sweeps 340 degrees backward through 180 rather than 20 degrees forward.
	/// </summary>
	public Vector3 					rotA;
	public Vector3 					rotB;
	public bool 					disableOnceRotateToA;
	public RotateState				currRotateState;
	private float 					rotateStartTime;
	
	public Vector3 					scaleA;
	public Vector3 					scaleB;
	/// <summary>
	/// Defaults to true; the false branch in Update still writes localScale, because world scale
	/// cannot be assigned.
	/// </summary>
	public bool 					isLocalScale 			= true;
	public float 					durationResizeToB 		= 1.0f;
	public float 					durationResizeToA 		= 1.0f;
	public bool 					disableOnceResizeToA;
	public ResizeState				currResizeState;
	private float 					resizeStartTime;

	void Awake()
	{
		if (thisGameObject == null)
		{
			thisGameObject = this.gameObject;
		}
		// Only the component matching currFadeType is looked up or added, so changing the fade
		// type after Awake can leave the needed component unset.
		if (currFadeType == FadeType.UI)
		{
			if (thisCanvasGroup == null)
			{
				thisCanvasGroup = GetComponent<CanvasGroup>();
				if (thisCanvasGroup == null)
				{
					thisCanvasGroup = this.gameObject.AddComponent<CanvasGroup>();
				}
			}
		}
		else if (currFadeType == FadeType.Sprite)
		{
			if (thisSpriteRenderer == null)
			{
				thisSpriteRenderer = GetComponent<SpriteRenderer>();
				if (thisSpriteRenderer == null)
				{
					thisSpriteRenderer = this.gameObject.AddComponent<SpriteRenderer>();
				}
			}
		}

		if (thisTransform == null)
		{
			thisTransform = GetComponent<Transform>();
			if (thisTransform == null)
			{
				thisTransform = this.gameObject.AddComponent<Transform>();
			}
		}
	}

	void Start () 
	{
	
	}
	
	void Update () 
	{
		// Progress is elapsed time over duration, for example 0.5 s into a 2 s leg gives 0.5;
		// Mathf.SmoothStep clamps it to 0 to 1 and eases both ends, so a quarter of the way gives
		// 0.15625 of the change.
		if (currFadeState == FadeState.GoingToB)
        {
            float interp = (Time.time - fadeStartTime) / durationFadeToB;                   // Set up of progress
            if (currFadeType == FadeType.UI)
            {
                thisCanvasGroup.alpha = Mathf.SmoothStep(alphaA, alphaB, interp);           // Gradually change alpha value
            }
            else if (currFadeType == FadeType.Sprite)
            {
                // Keeps the sprite's RGB and only swaps in the eased alpha.
                thisSpriteRenderer.color = new Color(thisSpriteRenderer.color.r, thisSpriteRenderer.color.g,                    
                                                     thisSpriteRenderer.color.b, Mathf.SmoothStep(alphaA, alphaB, interp));
            }
            
            // The final frame can overshoot past 1, but SmoothStep clamps, so the value lands
            // exactly on alphaB.
            if (interp >= 1)                                                                // After 100% done gradient
            {
                currFadeState = FadeState.StayingAtB;                                       // Done fading
            }
        }
        else if (currFadeState == FadeState.GoingToA)
        {
            // A return leg always starts from alphaB, not from the current alpha, so reversing
            // halfway through a fade jumps to B before easing back.
            float interp = (Time.time - fadeStartTime) / durationFadeToA;
            if (currFadeType == FadeType.UI)
            {
			    thisCanvasGroup.alpha = Mathf.SmoothStep(alphaB, alphaA, interp);
            }
            else if (currFadeType == FadeType.Sprite)
            {
                thisSpriteRenderer.color = new Color(thisSpriteRenderer.color.r, thisSpriteRenderer.color.g,                    
                                                     thisSpriteRenderer.color.b, Mathf.SmoothStep(alphaB, alphaA, interp));
            }

            if (interp >= 1)
            {
                currFadeState = FadeState.StayingAtA;
                if (disableOnceFadeToA == true)
                {
                    // Deactivating the object stops its Update if thisGameObject holds this
                    // component, halting any other track that is still moving.
                    thisGameObject.SetActive(false);
                }
            }
        }

		// Unlike the fade, the eased fraction is computed once from 0 to 1 and then fed to
		// Vector3.Lerp between the endpoints.
		if (currMoveState == MoveState.GoingToB)
        {
            float interp = (Time.time - moveStartTime) / durationMoveToB;
            if (isLocalPos == true)
            {
                // The start point is always posA, not the current position, so moving the
                // endpoints between calls changes where the next leg begins.
                thisTransform.localPosition = Vector3.Lerp(posA, posB, Mathf.SmoothStep(0.0f, 1.0f, interp));
            }
            else
            {
                thisTransform.position = Vector3.Lerp(posA, posB, Mathf.SmoothStep(0.0f, 1.0f, interp));
            }
            if (interp >= 1)
            {
                currMoveState = MoveState.StayingAtB;
            }
        }
        else if (currMoveState == MoveState.GoingToA)
        {
            // GoingToA runs from posB to posA, so changing posA before this leg changes only its
            // destination.
            float interp = (Time.time - moveStartTime) / durationMoveToA;
            if (isLocalPos == true)
            {
                thisTransform.localPosition = Vector3.Lerp(posB, posA, Mathf.SmoothStep(0.0f, 1.0f, interp));
            }
            else
            {
                thisTransform.position = Vector3.Lerp(posB, posA, Mathf.SmoothStep(0.0f, 1.0f, interp));
            }
            
            if (interp >= 1)
            {
                currMoveState = MoveState.StayingAtA;
                if (disableOnceMoveToA == true)
                {
                    thisGameObject.SetActive(false);
                }
            }
        }

        // The rotation track runs independently and can animate in the same frame as fade, move
        // and resize.
        if (currRotateState == RotateState.GoingToB)
        {
            float interp = (Time.time - rotateStartTime) / durationRotateToB;
            if (isLocalRot == true)
            {
				thisTransform.localEulerAngles = Vector3.Lerp(rotA, rotB, Mathf.SmoothStep(0.0f, 1.0f, interp));
            }
            else
            {
                thisTransform.eulerAngles = Vector3.Lerp(rotA, rotB, Mathf.SmoothStep(0.0f, 1.0f, interp));
            }
            
            if (interp >= 1)
            {
                currRotateState = RotateState.StayingAtB;
            }			
        }
        else if (currRotateState == RotateState.GoingToA)
        {
			float interp = (Time.time - rotateStartTime) / durationRotateToA;
            if (isLocalRot == true)
            {
                thisTransform.localEulerAngles = Vector3.Lerp(rotB, rotA, Mathf.SmoothStep(0.0f, 1.0f, interp));
            }
            else
            {
                thisTransform.eulerAngles = Vector3.Lerp(rotB, rotA, Mathf.SmoothStep(0.0f, 1.0f, interp));
            }
            
            if (interp >= 1)
            {
                currRotateState = RotateState.StayingAtA;
				
                if (disableOnceRotateToA == true)
                {
                    thisGameObject.SetActive(false);
                }
            }
        }

        // Scale has no separate local flag in practice, since both branches write localScale.
        if (currResizeState == ResizeState.GoingToB)
        {
            float interp = (Time.time - resizeStartTime) / durationResizeToB;
            if (isLocalScale == true)
            {
                thisTransform.localScale = Vector3.Lerp(scaleA, scaleB, Mathf.SmoothStep(0.0f, 1.0f, interp));
            }
            else
            {
                // This warning is logged on every frame of the leg while isLocalScale is false.
                Debug.LogWarning("Global scale is read only, therefore still operating on Local Scale");
                thisTransform.localScale = Vector3.Lerp(scaleA, scaleB, Mathf.SmoothStep(0.0f, 1.0f, interp));
            }
            if (interp >= 1)
            {
                currResizeState = ResizeState.StayingAtB;
            }
        }
        else if (currResizeState == ResizeState.GoingToA)
        {
            float interp = (Time.time - resizeStartTime) / durationResizeToA;
            if (isLocalScale == true)
            {
                thisTransform.localScale = Vector3.Lerp(scaleB, scaleA, Mathf.SmoothStep(0.0f, 1.0f, interp));
            }
            else
            {
                Debug.LogWarning("Global scale is read only, therefore still operating on Local Scale");
                thisTransform.localScale = Vector3.Lerp(scaleB, scaleA, Mathf.SmoothStep(0.0f, 1.0f, interp));
            }

            if (interp >= 1)
            {
                currResizeState = ResizeState.StayingAtA;
				
                if (disableOnceResizeToA == true)
                {
                    thisGameObject.SetActive(false);
                }	
            }
        }
	}


    /// <summary>
    /// Only accepted from StayingAtA or mid-way back to A; a call while already heading to or
    /// resting at B is ignored and does not restart the timer.
    /// </summary>
    public void StartFadingToB()
    {
        if (currFadeState == FadeState.StayingAtA || currFadeState == FadeState.GoingToA)
        {
            currFadeState = FadeState.GoingToB;
            fadeStartTime = Time.time;
        }
    }

    /// <summary>
    /// Also accepted while still going to B, which lets chained motions reverse a leg before it has
    /// fully finished.
    /// </summary>
    public void StartFadingToA()
    {
        if (currFadeState == FadeState.StayingAtB || currFadeState == FadeState.GoingToB)
        {
            currFadeState = FadeState.GoingToA;
            fadeStartTime = Time.time;
        }
    }

    /// <summary>
    /// Resetting moveStartTime restarts progress at 0 for the new leg.
    /// </summary>
    public void StartMovingToB()
    {
        if (currMoveState == MoveState.StayingAtA || currMoveState == MoveState.GoingToA)
        {
            currMoveState = MoveState.GoingToB;
            moveStartTime = Time.time;
        }
    }

    public void StartMovingToA()
    {
        if (currMoveState == MoveState.StayingAtB || currMoveState == MoveState.GoingToB)
        {
            currMoveState = MoveState.GoingToA;
            moveStartTime = Time.time;
        }
    }

    public void StartRotatingToB()
    {
        if (currRotateState == RotateState.StayingAtA || currRotateState == RotateState.GoingToA)
        {
            currRotateState = RotateState.GoingToB;
            rotateStartTime = Time.time;
        }
    }

    public void StartRotatingToA()
    {
        if (currRotateState == RotateState.StayingAtB || currRotateState == RotateState.GoingToB)
        {
            currRotateState = RotateState.GoingToA;
            rotateStartTime = Time.time;
        }
    }

    /// <summary>
    /// Resize legs follow the same acceptance rule as the other tracks.
    /// </summary>
    public void StartResizingToB()
    {
        if (currResizeState == ResizeState.StayingAtA || currResizeState == ResizeState.GoingToA)
        {
            currResizeState = ResizeState.GoingToB;
            resizeStartTime = Time.time;
        }
    }

    public void StartResizingToA()
    {
        if (currResizeState == ResizeState.StayingAtB || currResizeState == ResizeState.GoingToB)
        {
            currResizeState = ResizeState.GoingToA;
            resizeStartTime = Time.time;
        }
    }
}
