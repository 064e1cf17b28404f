/*
 * Keeps one persistent manager that, at startup, tags the story flowchart with an input kind for
 * the running platform, restores saved settings through DataManager, applies the saved language
 * and volumes, and then either runs the first-time language block or shows the main menu.
 * Afterwards SetCurrGS matches the panels to a GameStatus, and the language methods step an index
 * stored on DataManager and re-apply it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Fungus;
using P7.CanvasFlow;


public class GeneralManager : MonoBehaviour 
{
	/// <summary>
	/// Menu hides the proposal and gameplay UI, Proposal shows only the proposal UI, Gameplay shows
	/// the gameplay UI without the item panel, and the three suffixed values show the gameplay UI
	/// with the item panel.
	/// </summary>
	public enum GameStatus
	{
		Menu,		
		Proposal,
		Gameplay,
		GameplaySC,
		GameplayHC,
		GameplayIC,
	}
	public static GeneralManager 	gManager;
	public GameStatus 				currGS;
	public GameObject 				proposalUI;
	public GameObject 				gameplayUI;
	public GameObject 				itemPanel;
	public string[] 				langCode;
	public string[] 				langName;
	public Flowchart				fc_languageManager;
	public Flowchart				fc_mainStory;
	public Flowchart				fc_challenge;
	public Storyboard				sbMainMenu;




	void Awake()
	{
		// The first instance survives scene loads and becomes gManager; any later copy, such as
		// the one in a reloaded first scene, destroys its own GameObject.
		if (gManager == null)
		{
			DontDestroyOnLoad(gameObject);
			gManager = this;
		}
		else if (gManager != this)
		{
			Destroy(gameObject);
		}

		// platformType is 0 for the desktop editors and players and for WebGL, and 1 for iPhone
		// and Android; any other platform leaves the flowchart variable as it was.
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			fc_mainStory.SetIntegerVariable("platformType", 0);
		}
		else if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			fc_mainStory.SetIntegerVariable("platformType", 0);
		}
		else if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			fc_mainStory.SetIntegerVariable("platformType", 0);
			Debug.Log("Current platform uses mouse");
		}
		else if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			fc_mainStory.SetIntegerVariable("platformType", 0);
		}
		else if (Application.platform == RuntimePlatform.WebGLPlayer)
		{
			fc_mainStory.SetIntegerVariable("platformType", 0);
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			fc_mainStory.SetIntegerVariable("platformType", 1);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			fc_mainStory.SetIntegerVariable("platformType", 1);
		}
	}

	void Start () 
	{
		// Load comes first because each following step reads values held on DataManager.
		DataManager.dManager.Load();
		DataManager.dManager.UpdateBeatTimesInFlowchart();
		DataManager.dManager.SetTrueEndingLine(DataManager.dManager.isTrueEndingLine);
		UpdateLanguage();
		AudioControl.aControl.SetMusicVolume(DataManager.dManager.musicSliderValue);
		AudioControl.aControl.SetSfxVolume(DataManager.dManager.sfxSliderValue);
		if (DataManager.dManager.ftue_langSetting == true)
		{
			fc_mainStory.ExecuteBlock("FTUE Lang Setting");
		}
		else
		{
			PresentMainMenu();
		}
	}
	
	void Update () 
	{
		
	}

	public void SetCurrGS(GameStatus newGS)
	{
		currGS = newGS;

		if (currGS == GameStatus.Menu)
		{
			proposalUI.SetActive(false);
			gameplayUI.SetActive(false);
		}
		else if (currGS == GameStatus.Proposal)
		{
			proposalUI.SetActive(true);
			gameplayUI.SetActive(false);
		}
		else if (currGS == GameStatus.Gameplay)
		{
			proposalUI.SetActive(false);
			gameplayUI.SetActive(true);
			itemPanel.SetActive(false);
		}
		else if (currGS == GameStatus.GameplaySC)
		{
			proposalUI.SetActive(false);
			gameplayUI.SetActive(true);
			itemPanel.SetActive(true);
		}
		else if (currGS == GameStatus.GameplayHC)
		{
			proposalUI.SetActive(false);
			gameplayUI.SetActive(true);
			itemPanel.SetActive(true);
		}
		else if (currGS == GameStatus.GameplayIC)
		{
			proposalUI.SetActive(false);
			gameplayUI.SetActive(true);
			itemPanel.SetActive(true);
		}
	}

	public void UpdateLanguage()
	{
		// The same code string selects the translation language and names the fc_languageManager
		// block to run, so each langCode entry is expected to match a block name.
		TranslationEngine.Instance.SelectLanguage(langCode[DataManager.dManager.currLangIndex]);
		fc_languageManager.ExecuteBlock(langCode[DataManager.dManager.currLangIndex]);
	}

	public void SetLanguageCodeViaIndex(int langIndex)
	{
		DataManager.dManager.currLangIndex = langIndex;
		UpdateLanguage();
	}

	public void NextLanguage()
	{
		DataManager.dManager.currLangIndex++;
		// Wraps around, so with three codes index 2 steps to 3 and resets to 0.
		if (DataManager.dManager.currLangIndex >= langCode.Length)
		{
			DataManager.dManager.currLangIndex = 0;
		}
		SetLanguageCodeViaIndex(DataManager.dManager.currLangIndex);
	}

	public void PrevLanguage()
	{
		DataManager.dManager.currLangIndex--;
		// With three codes, index 0 steps to -1 and wraps to 2.
		if (DataManager.dManager.currLangIndex < 0)
		{
			DataManager.dManager.currLangIndex = langCode.Length - 1;
		}
		SetLanguageCodeViaIndex(DataManager.dManager.currLangIndex);
	}

	public void PresentMainMenu()
	{
		SetCurrGS(GameStatus.Menu);
		sbMainMenu.Present();
	}

	public void ResetGame()
	{
		// Reloads build index 0; this manager persists, so its Start does not run again.
		SceneManager.LoadScene(0);
	}

	public void QuitGame()
	{
		Application.Quit();
	}
}
