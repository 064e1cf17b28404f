/*
 * Runs an item's effect on the pit: it builds four corner points around the pit's stored original
 * position, then uses a coroutine to drive the pit's GeneralTransition back and forth between
 * those corners in short timed legs, and greys out the item's button. The coroutine sets posA and
 * posB before each StartMovingToA or StartMovingToB call, so each leg reads the endpoints chosen
 * just before it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ItemEffectControl : MonoBehaviour 
{
	public int itemNumber;
	private Vector3 shakeLeftTopPos;
	private Vector3 shakeLeftBottomPos;
	private Vector3 shakeRightTopPos;
	private Vector3 shakeRightBottomPos;
	/// <summary>
	/// Length in seconds of each shake leg and of the wait between calls.
	/// </summary>
	private float shakeDrtInterval = 0.1f;
	/// <summary>
	/// Horizontal and vertical offsets from the pit's original position; with the pit at (0,0,0)
	/// the top-left corner is (-0.5, 0.25, 0).
	/// </summary>
	private float shakeLengthHor = 0.5f;
	private float shakeLengthVer = 0.25f;

	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}

	public void DisableUsedBtn()
	{
		// Needs a Button on this same GameObject.
		gameObject.GetComponent<Button>().interactable = false;
	}


	public void StartShaking()
	{
		// Corners are recomputed on every call from pitOriPos, so they follow wherever that stored
		// position currently is.
		shakeLeftTopPos = new Vector3(GameplayControl.gpControl.pitOriPos.x - shakeLengthHor, GameplayControl.gpControl.pitOriPos.y + shakeLengthVer, GameplayControl.gpControl.pitOriPos.z);
		shakeLeftBottomPos = new Vector3(GameplayControl.gpControl.pitOriPos.x - shakeLengthHor, GameplayControl.gpControl.pitOriPos.y - shakeLengthVer, GameplayControl.gpControl.pitOriPos.z);
		shakeRightTopPos = new Vector3(GameplayControl.gpControl.pitOriPos.x + shakeLengthHor, GameplayControl.gpControl.pitOriPos.y + shakeLengthVer, GameplayControl.gpControl.pitOriPos.z);
		shakeRightBottomPos = new Vector3(GameplayControl.gpControl.pitOriPos.x + shakeLengthHor, GameplayControl.gpControl.pitOriPos.y - shakeLengthVer, GameplayControl.gpControl.pitOriPos.z);

		StartCoroutine(ShakePit());

		DisableUsedBtn();
	}
	private IEnumerator ShakePit()
	{
		
		// Nine 0.1 s legs: original to right-top, then left-bottom, right-top, left-bottom,
		// right-bottom, left-top, right-bottom, left-top, and back to original. Only the endpoint
		// of the upcoming leg is replaced, since a B leg runs from posA and an A leg runs from
		// posB.
		GameplayControl.gpControl.pitGt.posA = GameplayControl.gpControl.pitOriPos;
		
		GameplayControl.gpControl.pitGt.posB = shakeRightTopPos;
		// Both durations stay at shakeDrtInterval on pitGt after the shake ends.
		GameplayControl.gpControl.pitGt.durationMoveToA = shakeDrtInterval;
		GameplayControl.gpControl.pitGt.durationMoveToB = shakeDrtInterval;
		GameplayControl.gpControl.pitGt.StartMovingToB();
		yield return new WaitForSeconds(shakeDrtInterval);

		GameplayControl.gpControl.pitGt.posA = shakeLeftBottomPos;
		// Right after a 0.1 s wait the pit may still be going to B; StartMovingToA accepts that
		// state as well as StayingAtB.
		GameplayControl.gpControl.pitGt.StartMovingToA();
		yield return new WaitForSeconds(shakeDrtInterval);
		GameplayControl.gpControl.pitGt.StartMovingToB();
		yield return new WaitForSeconds(shakeDrtInterval);
		GameplayControl.gpControl.pitGt.StartMovingToA();
		yield return new WaitForSeconds(shakeDrtInterval);
		GameplayControl.gpControl.pitGt.posB = shakeRightBottomPos;
		GameplayControl.gpControl.pitGt.StartMovingToB();
		yield return new WaitForSeconds(shakeDrtInterval);

		GameplayControl.gpControl.pitGt.posA = shakeLeftTopPos;
		GameplayControl.gpControl.pitGt.StartMovingToA();
		yield return new WaitForSeconds(shakeDrtInterval);
		GameplayControl.gpControl.pitGt.StartMovingToB();
		yield return new WaitForSeconds(shakeDrtInterval);
		GameplayControl.gpControl.pitGt.StartMovingToA();
		yield return new WaitForSeconds(shakeDrtInterval);
		GameplayControl.gpControl.pitGt.posB = GameplayControl.gpControl.pitOriPos;
		GameplayControl.gpControl.pitGt.StartMovingToB();
		
	}
}
