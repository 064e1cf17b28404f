/*
 * Feeds the title screen's widgets from DataManager and GeneralManager and forwards button presses
 * to them: language stepping, volume sliders, credits and language dialogs, story and challenge
 * starts, and a fresh-start confirmation. Start fills every widget once; each handler then
 * refreshes the text or sliders it affects. Most fields are optional, and the update methods skip
 * any that are not assigned.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Fungus;

public class MainMenuControl : MonoBehaviour 
{
	public Text versionText;
	public Text currLangNameText;
	public Slider musicSliderInTitle;
	public Slider sfxSliderInTitle;
	public GameObject freshConfirmPanel;
	public Text storyTopScoreText;
	/// <summary>
	/// Name and value arrays are paired by index with DataManager's ranking entries.
	/// </summary>
	public Text[] scRankingNameText;
	public Text[] scRankingScoreText;
	public Text[] hcRankingNameText;
	public Text[] hcRankingHeightText;
	
	void Start () 
	{
		UpdateVersionText();
		if (currLangNameText != null)
		{
			UpdateCurrLangNameText();
		}
		if (freshConfirmPanel != null)
		{
			// The confirmation panel starts hidden.
			HideFreshStartConfirm();
		}
		UpdateSlidersInTitle();
		UpdateStoryTopScoreText();
		UpdateRankingsText();
	}
	
	void Update () 
	{
		
	}

	public void UpdateVersionText()
	{
		if (versionText != null)
		{
			versionText.text = DataManager.dManager.versionNumber;
		}
	}

	public void CallCredits()
	{
		GeneralManager.gManager.fc_languageManager.ExecuteBlock("Credits");
	}

	public void CallLanguagesFC()
	{
		GeneralManager.gManager.fc_languageManager.ExecuteBlock("Languages");
	}

	public void UpdateCurrLangNameText()
	{
		// Uses the same index as langCode, so langName must have at least as many entries.
		currLangNameText.text = GeneralManager.gManager.langName[DataManager.dManager.currLangIndex];
	}

	public void SwitchLangNext()
    {
        // NextLanguage and PrevLanguage wrap the index, so the label never reads past the array.
        GeneralManager.gManager.NextLanguage();
 		UpdateCurrLangNameText();
    }

    public void SwitchLangPrev()
    {
        GeneralManager.gManager.PrevLanguage();
 		UpdateCurrLangNameText();
    }
    
    public void SetMusicVolumeFromTitle(float sliderValue)
    {
        // After the volume change the sliders are reset from the values stored on DataManager,
        // whatever AudioControl did with the input.
        AudioControl.aControl.SetMusicVolume(sliderValue);
    	UpdateSlidersInTitle();
    }

    public void SetSfxVolumeFromTitle(float sliderValue)
    {
        AudioControl.aControl.SetSfxVolume(sliderValue);
    	UpdateSlidersInTitle();
    }

    public void UpdateSlidersInTitle()
    {
    	if (musicSliderInTitle != null)
    	{
    		musicSliderInTitle.value = DataManager.dManager.musicSliderValue;
    	}

    	if (sfxSliderInTitle != null)
    	{
    		sfxSliderInTitle.value = DataManager.dManager.sfxSliderValue;
    	}
    }

    public void StoryStart()
    {
    	GeneralManager.gManager.fc_mainStory.ExecuteBlock("New Game");
    }

    public void ShowFreshStartConfirm()
    {
    	freshConfirmPanel.SetActive(true);
    }
    public void HideFreshStartConfirm()
    {
        freshConfirmPanel.SetActive(false);
    }

    public void StoryFreshStart()
    {
    	// Order matters: the panel closes, the story progress is reset, and only then does the New
    	// Game block run on the reset data.
    	HideFreshStartConfirm();
    	DataManager.dManager.ResetStoryMode();
    	StoryStart();
    }

    public void UpdateStoryTopScoreText()
    {
    	if (storyTopScoreText != null)
    	{
    		storyTopScoreText.text = DataManager.dManager.storyTopScore.ToString();
    	}
    }

    public void ScoreChallengeStart()
    {
        // Each challenge mode runs its own named block on the shared challenge flowchart.
        GeneralManager.gManager.fc_challenge.ExecuteBlock("New Game SC");
    }

    public void HeightChallengeStart()
    {
        GeneralManager.gManager.fc_challenge.ExecuteBlock("New Game HC");
    }
    
    public void UpdateRankingsText()
    {
        if (scRankingNameText != null)        
        {
            // The loop length comes from the name array, so the score array and the ranking
            // entries must each have at least as many items.
            for (int i = 0; i < scRankingNameText.Length ; i++)
            {
                scRankingNameText[i].text = DataManager.dManager.scRankingEntry[i].name;
                scRankingScoreText[i].text = DataManager.dManager.scRankingEntry[i].score.ToString();
            }
        }

        if (hcRankingNameText != null)
        {
            for (int i = 0; i < hcRankingNameText.Length ; i++)
            {
                hcRankingNameText[i].text = DataManager.dManager.hcRankingEntry[i].name;
                // Height is shown with two decimals and a metre suffix, so 3.456 becomes "3.46m".
                hcRankingHeightText[i].text = DataManager.dManager.hcRankingEntry[i].height.ToString("0.00") + "m";
            }
        }
    }

}
