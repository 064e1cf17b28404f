/*
 * Shows a short-lived combo effect: it translates its UI text, pops up, holds, fades out and then
 * destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComboFxControl : MonoBehaviour {

	public GeneralTransition theTransitionControl;

	public float durationPopUp = 0.2f;
	public float durationWait = 0.8f;
	public float durationFadeOut = 1.0f;

	//==========================================================
	void Start() {
		TranslationEngine.Instance.AutoTranslateUgui(gameObject, true, true);

		// The durations are copied into the transition before the coroutine starts it.
		theTransitionControl.durationResizeToB = durationPopUp;
		theTransitionControl.durationFadeToB = durationFadeOut;
		StartCoroutine( ComboFxLifeTimeCommands() );
	}


	IEnumerator ComboFxLifeTimeCommands () {
		theTransitionControl.StartResizingToB();
		// Waits through the pop-up and the hold. With the default values the object lives 0.2 +
		// 0.8 + 1.0 = 2 seconds.
		yield return new WaitForSeconds(durationPopUp + durationWait);

		theTransitionControl.StartFadingToB();
		yield return new WaitForSeconds(durationFadeOut);
		Destroy(gameObject);
	}
}
