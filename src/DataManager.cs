/*
 * Holds the player's running numbers for a story run (fund, satisfaction, year, beat count,
 * true-ending flag) and for an endless mode (waste height and scores), and writes them into the
 * on-screen texts. Story values are also pushed into fc_mainStory variables. Each Adjust or Update
 * method changes a field first and then refreshes its text. Items are equipped by creating buttons
 * under an item panel and counting them against the owned quantities. Save writes a chosen subset
 * of fields to a binary file, and Load reads them back through a binder that limits which types
 * the file may name.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using P7.CanvasFlow;
using UnityEngine.UI;

public class DataManager : MonoBehaviour
{
	/// <summary>
	/// Resolved from code linked into the player build under "__Internal"; Save calls it only on
	/// the WebGL player, after the file is closed.
	/// </summary>
	[System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern void SyncFiles();


    public float musicSliderValue = 8f;
    public float sfxSliderValue = 8f;
    public string saveFileName;
    public string versionNumber;

    public static DataManager dManager;

    public bool ftue_langSetting;
    public int currLangIndex;

    public int currFund;
    /// <summary>
    /// InitializeProposalValues sets currFund straight to this value.
    /// </summary>
    public int startingFundOffset;
    public float currSatisfaction;
    public float startingSatisfaction = 50f;
    public float targetSatisfaction = 75f;
    public int numberOfYearPassed;
    public int currYear;
    public int startingYear = 2018;
    public int currBeatTimes;
    public int startingBeatTimes;
    public int minBeatTimesForTe = 1;
    public int maxBeatTimesForTe = 2;
    public bool isTrueEndingLine;

    public Text currFundText;
    public Text currSatisfactionText;
    public Text currYearText;
    public Text currYearTextInGp;

    public float deltaHeight;
    public Text deltaHeightText;
    public float totalHeight;
    public Text totalHeightText;
    public Text frTotalHeightText;

    public int currScore;
    public Text currScoreText;
    public int totalScore;
    public Text totalScoreText;
    public Text frTotalScoreText;
    public int storyTopScore;
    public List<PlayerBestRecordData> scRankingEntry;
    public List<PlayerBestRecordData> hcRankingEntry;
    public List<PlayerBestRecordData> icRankingEntry;

    public GameObject[] itemList = new GameObject[1];
    public int[] itemPossessedQty = new int[1];
    public int maxEquipQty = 5;
    public List<Button> itemEquipped;


    private void Awake()
    {
        // The first instance survives scene loads and becomes dManager; a copy in a later scene
        // destroys its own object, so the values held by the first instance are the ones kept.
        if(dManager == null)
        {
            DontDestroyOnLoad(gameObject);
            dManager = this;
        }
        else if(dManager != this)
        {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void EndFtueLangSetting()
    {
        ftue_langSetting = false;
    }

    #region StoryMode Related
    /// <summary>
    /// Returns the beat count to startingBeatTimes and clears the true-ending flag, writing both
    /// into fc_mainStory so the story reads the reset values.
    /// </summary>
    public void ResetStoryMode()
    {
        currBeatTimes = startingBeatTimes;
        UpdateBeatTimesInFlowchart();
        SetTrueEndingLine(false);
    }

    public void SetTrueEndingLine(bool newBool)
    {
        isTrueEndingLine = newBool;
        GeneralManager.gManager.fc_mainStory.SetBooleanVariable("isTrueEndingLine", isTrueEndingLine);
    }

    /// <summary>
    /// Fund, satisfaction, year and years passed are set back before the texts refresh, so the
    /// display shows no value from the previous run. UpdateTotalAddOnAmount runs after the year
    /// reset, as it also does after each year change in AdjustYear.
    /// </summary>
    public void InitializeProposalValues()
    {
    	currFund = startingFundOffset;
        currSatisfaction = startingSatisfaction;
        currYear = startingYear;
        numberOfYearPassed = 0;
        GeneralManager.gManager.fc_mainStory.SetIntegerVariable("numberOfYearPassed", numberOfYearPassed);

        UpdateProposalValueText();
        GameplayControl.gpControl.UpdateTotalAddOnAmount();


        // Height restarts at zero, so the first UpdateWasteHeight reports the whole new height as
        // its delta.
        deltaHeight = 0;
        totalHeight = 0;
        currScore = 0;
        totalScore = 0;
        UpdateCurrScoreText();


        ProposalControl.pControl.unrevealedOption = ProposalControl.pControl.extraOption;
        ProposalControl.pControl.ResetExtraOptionBoolInFlowchart();
    }

    /// <summary>
    /// Takes an unsigned amount plus a direction; for example, isDeduction true with 30 calls
    /// AdjustFund(-30), which lowers currFund by 30 and plays the fund-out sound.
    /// </summary>
    public void AdjustFundByAbs(bool isDeduction, int newFundAbs) 
    {
        if (isDeduction) 
        {
            AdjustFund(-newFundAbs);
            // AdjustFund already plays a sound for a nonzero change; a zero amount plays it here.
            if (newFundAbs == 0)
            {
                AudioControl.aControl.PlayFundOut(); 
            }
        } 
        else 
        {
            AdjustFund(newFundAbs);
            if (newFundAbs == 0)
            {
                AudioControl.aControl.PlayFundIn(); 
            }
        }
    }

    /// <summary>
    /// Adds a signed change; the sound follows its sign, and a change of zero refreshes the text
    /// with no sound.
    /// </summary>
    public void AdjustFund(int newFund)
    {
        currFund += newFund;
        UpdateProposalValueText();

        if(newFund > 0) 
        {
            AudioControl.aControl.PlayFundIn(); 
        }
        else  if(newFund < 0) 
        {
            AudioControl.aControl.PlayFundOut(); 
        }
    }

    /// <summary>
    /// Clamps to 0 to 100, then rounds to two decimals; for example, 98.5 plus 3 gives 101.5, which
    /// is clamped to 100. The sound follows the requested change, so a rise while already at 100
    /// still plays the rise sound.
    /// </summary>
    public void AdjustSatisfaction(float newSatisfaction)
    {
        currSatisfaction += newSatisfaction;

        currSatisfaction = Mathf.Clamp(currSatisfaction, 0f, 100f);
        currSatisfaction = (float)Math.Round(currSatisfaction, 2);
        UpdateProposalValueText();

        if(newSatisfaction > 0) 
        {
            AudioControl.aControl.PlaySatfRise(); 
        }
        else if(newSatisfaction < 0) 
        {
            AudioControl.aControl.PlaySatfDrop(); 
        }
    }

    /// <summary>
    /// Moves currYear and numberOfYearPassed together, so after InitializeProposalValues their
    /// difference stays startingYear within this class.
    /// </summary>
    public void AdjustYear(int yearPassed)
    {
        numberOfYearPassed += yearPassed;
        currYear += yearPassed;
        UpdateProposalValueText();
        GeneralManager.gManager.fc_mainStory.SetIntegerVariable("numberOfYearPassed", numberOfYearPassed);

        GameplayControl.gpControl.UpdateTotalAddOnAmount();

    }

    public void AddBeatTimes()
    {
        currBeatTimes += 1;
        UpdateBeatTimesInFlowchart();
    }

    public void UpdateBeatTimesInFlowchart()
    {
        GeneralManager.gManager.fc_mainStory.SetIntegerVariable("currBeatTimes", currBeatTimes);
    }


    public void UpdateProposalValueText()
    {
        currFundText.text = currFund.ToString();

        // Negative funds are drawn in red; zero and above use dark grey.
        if(currFund < 0)
        {
            currFundText.color = new Color32(255, 0, 0, 255);
        }
        else
        {
            currFundText.color = new Color32(50, 50, 50, 255);
        }

        currSatisfactionText.text = currSatisfaction.ToString("0.00") + '%';
        currYearText.text = currYear.ToString();

        // The in-play counter starts at one: with no years passed it shows 1.
        currYearTextInGp.text = (numberOfYearPassed + 1).ToString();
    }
    #endregion


    #region Infinity Mode Related
    /// <summary>
    /// Takes the absolute height, not a change; for example, a total of 3.5 updated to 5.25 shows a
    /// delta of 1.75m and a total of 5.25m.
    /// </summary>
    public void UpdateWasteHeight(float height)
    {
        float cachedHeight = totalHeight;
        totalHeight = height;

        deltaHeight = totalHeight - cachedHeight;
        deltaHeightText.text = deltaHeight.ToString("0.00") + 'm';
        totalHeightText.text = totalHeight.ToString("0.00") + 'm';
    }

    public void AdjustCurrScore(int deltaScore)
    {
        currScore += deltaScore;
        UpdateCurrScoreText();
    }

    public void ResetCurrScore()
    {
        currScore = 0;
        UpdateCurrScoreText();
    }

    public void UpdateCurrScoreText()
    {
        currScoreText.text = currScore.ToString();
    }

    /// <summary>
    /// Folds currScore into the total on each call; currScore itself is left unchanged.
    /// </summary>
    public void UpdateTotalScore()
    {
        totalScore += currScore;
        totalScoreText.text = totalScore.ToString();
    }

    /// <summary>
    /// Only a strictly higher total replaces the record and saves; an equal total writes nothing.
    /// </summary>
    public void CheckAndUpdateStoryTopScore()
    {
        if(totalScore > storyTopScore)
        {
            storyTopScore = totalScore;
            Save();
        }
    }

    public void UpdateFinalResultPanelText()
    {
        frTotalScoreText.text = totalScore.ToString();
        frTotalHeightText.text = totalHeight.ToString("0.00") + 'm';
        GameplayControl.gpControl.frNameInputField.text = string.Empty;
    }
    #endregion

    /// <summary>
    /// Score entries go from highest to lowest, since entryB is compared with entryA, so 40 and 90
    /// become 90, 40. Height entries go from lowest to highest, and icRankingEntry keeps its order.
    /// </summary>
    public void SortRankings()
    {
        scRankingEntry.Sort(delegate(PlayerBestRecordData entryA, PlayerBestRecordData entryB) 
        {
            return entryB.score.CompareTo(entryA.score);
        }
        );

        hcRankingEntry.Sort(delegate(PlayerBestRecordData entryA, PlayerBestRecordData entryB) 
        {
            return entryA.height.CompareTo(entryB.height);
        }
        );
    }

    public void RefillItemsTemp()
    {
        ClearEquippedItems();
        // Each EquipItem takes one from the owned count, so five are owned first and again after.
        itemPossessedQty[0] = 5;
        EquipItem(0);
        EquipItem(0);
        EquipItem(0);
        EquipItem(0);
        EquipItem(0);

        itemPossessedQty[0] = 5;
    }

    /// <summary>
    /// Destroys every equipped button and empties the list; owned counts are not changed.
    /// </summary>
    public void ClearEquippedItems()
    {
        for(int i = 0; i < itemEquipped.Count; i++)
        {
            Destroy(itemEquipped[i].gameObject);
        }
        itemEquipped.Clear();
    }

    /// <summary>
    /// Equips only when at least one is owned and fewer than maxEquipQty are equipped; otherwise
    /// nothing happens. itemNumber must index both itemList and itemPossessedQty.
    /// </summary>
    public void EquipItem(int itemNumber)
    {
        if(itemPossessedQty[itemNumber] > 0)
        {
            if(itemEquipped.Count < maxEquipQty)
            {
                itemPossessedQty[itemNumber] -= 1;
                // The Button is kept so that ClearEquippedItems and UnequipItem can destroy the
                // copy later.
                GameObject item = Instantiate(itemList[itemNumber], GeneralManager.gManager.itemPanel.transform);
                itemEquipped.Add(item.GetComponent<Button>());
            }            
        }
    }

    public void UnequipItem(int itemNumber)
    {
        // The last equipped button of this item is removed and goes back to the owned count;
        // with none equipped nothing changes.
        for(int i = itemEquipped.Count - 1; i >= 0; i--)
        {
            // Each equipped button needs an ItemEffectControl to supply its item number.
            if(itemEquipped[i].GetComponent<ItemEffectControl>().itemNumber == itemNumber)
            {
                Destroy(itemEquipped[i].gameObject);
                itemEquipped.RemoveAt(i);
                itemPossessedQty[itemNumber] += 1;
                return;
            }
        }
    }




    #region Save and Load
    /// <summary>
    /// File.Create replaces any earlier save. Only settings, first-time flags, story beat state and
    /// score records are written; fund, satisfaction and year are not.
    /// </summary>
    public void Save()
    {
        //Creates bin file
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + '/' + saveFileName);

        //Stores data
        PlayerData data = new PlayerData();
            //Serializable Types
            data.firstType01 = GameplayControl.gpControl.firstType01;
            data.firstType11 = GameplayControl.gpControl.firstType11;
            data.firstType12 = GameplayControl.gpControl.firstType12;
            data.firstType13 = GameplayControl.gpControl.firstType13;
            data.firstType99 = GameplayControl.gpControl.firstType99;

            //One Time Stuff
            data.ftue_langSetting = ftue_langSetting;

            //Settings
            data.currLangIndex = currLangIndex;
            data.musicSliderValue = musicSliderValue;
            data.sfxSliderValue = sfxSliderValue;

            //StoryMode Related
            data.currBeatTimes = currBeatTimes;
            data.isTrueEndingLine = isTrueEndingLine;

            //Infinity Mode Related
            data.storyTopScore = storyTopScore;
            data.scRankingEntry = scRankingEntry;
            data.hcRankingEntry = hcRankingEntry;
            data.icRankingEntry = icRankingEntry;

        //Writes into file and closes it
        bf.Serialize(file, data);
        file.Close();

        if(Application.platform == RuntimePlatform.WebGLPlayer)
        {
            SyncFiles();
        }
    }

    /// <summary>
    /// With no save file, every field keeps its current value. If reading fails, the exception
    /// propagates after the file is closed and before any field is assigned.
    /// </summary>
    public void Load()
    {
        if(File.Exists(Application.persistentDataPath + '/' + saveFileName))
        {
            //Opens file
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + '/' + saveFileName, FileMode.Open);

            //Reads data; the file is closed even when reading fails
            PlayerData data;
            try
            {
                data = (PlayerData)bf.Deserialize(file);
            }
            finally
            {
                file.Close();
            }

            //Serializable Types
            GameplayControl.gpControl.firstType01 = data.firstType01;
            GameplayControl.gpControl.firstType11 = data.firstType11;
            GameplayControl.gpControl.firstType12 = data.firstType12;
            GameplayControl.gpControl.firstType13 = data.firstType13;
            GameplayControl.gpControl.firstType99 = data.firstType99;            

            //One Time Stuff
            ftue_langSetting = data.ftue_langSetting;

            //Settings
            currLangIndex = data.currLangIndex;
            musicSliderValue = data.musicSliderValue;
            sfxSliderValue = data.sfxSliderValue;

                //StoryMode Related
                currBeatTimes = data.currBeatTimes;
                isTrueEndingLine = data.isTrueEndingLine;

                //Infinity Mode Related
                storyTopScore = data.storyTopScore;
                // The loaded lists replace the existing list objects; they are not merged into
                // them.
                scRankingEntry = data.scRankingEntry;
                hcRankingEntry = data.hcRankingEntry;
                icRankingEntry = data.icRankingEntry;
        }  
    }
    #endregion

}


/// <summary>
/// Save fills and Load reads these fields in the same groups, so a field added here needs a line in
/// both methods.
/// </summary>
[Serializable]
class PlayerData
{
    //Serializable Types
    public bool firstType01;
    public bool firstType11;
    public bool firstType12;
    public bool firstType13;
    public bool firstType99;

    //One Time Stuff
    public bool ftue_langSetting;

    //Settings
    public int currLangIndex;
    public float musicSliderValue;
    public float sfxSliderValue;

    //StoryMode Related
    public int currBeatTimes;
    public bool isTrueEndingLine;

    //Infinity Mode Related
    public int storyTopScore;
    public List<PlayerBestRecordData> scRankingEntry;
    public List<PlayerBestRecordData> hcRankingEntry;
    public List<PlayerBestRecordData> icRankingEntry;
}


//Only lets the save file resolve the game's own data types
sealed class SaveDataBinder : SerializationBinder
{
    /// <summary>
    /// Resolves each type name recorded in the file; a name that does not resolve or is not allowed
    /// throws, which ends the Deserialize call in Load.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if(type == null || !IsAllowed(type))
        {
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
        return type;
    }

    /// <summary>
    /// Primitives, string, decimal and DateTime pass. Arrays and List&lt;T&gt; are checked by
    /// element type, so int[] and List&lt;int&gt; pass. Any other type must come from the assembly
    /// that defines PlayerData.
    /// </summary>
    static bool IsAllowed(Type type)
    {
        if(type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
        {
            return true;
        }
        if(type.IsArray)
        {
            return IsAllowed(type.GetElementType());
        }
        if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return IsAllowed(type.GetGenericArguments()[0]);
        }
        return type.Assembly == typeof(PlayerData).Assembly;
    }
}
