/*
 * Persistent singleton that turns proposal choices made in a story flowchart into numbers the
 * flowchart reads back. It derives the incoming fund and per-option costs from current
 * satisfaction, randomizes satisfaction deltas per product, and adds extra matchable amounts to
 * GameplayControl's next-round counters. It picks the flowchart block to run after each evaluation
 * from GeneralManager's game status. The weight ratios must be computed by
 * CalculateRatioUsingWeight, which Start calls, before any cost or amount is derived; the final
 * judgment writes rankings into DataManager and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProposalControl : MonoBehaviour
{
    /// <summary>
    /// The first instance's Awake sets this, and other classes reach the component through it.
    /// </summary>
    public static ProposalControl pControl;

    /// <summary>
    /// A total height above this before year 5 ends the run early; see TotalHeightEvaluation.
    /// </summary>
    public float totalHtThreshold = 30.0f;
    /// <summary>
    /// Delta height allowed before satisfaction is deducted, at deltaHtSatfCoef per unit over the
    /// limit.
    /// </summary>
    public float deltaHtThreshold = 5f;
    public float deltaHtSatfCoef = 1.1f;
    /// <summary>
    /// Fraction of currScore paid out as recycle income.
    /// </summary>
    public float recycleIncomeCoef = 0.08f;

    /// <summary>
    /// Fund granted per point of current satisfaction.
    /// </summary>
    public int fundPerSatf = 2000;
    /// <summary>
    /// Satisfaction change per unit of fund, applied only when the fund is negative. For example, a
    /// fund of −1000 gives −0.5 before the random swing.
    /// </summary>
    public float nFundSatfCoef = 0.0005f;

    /// <summary>
    /// Relative category weights, normalized into the ratio fields. The defaults sum to 1, so the
    /// ratios equal them.
    /// </summary>
    public float containerWeight = 0.4f;
    public float utensilWeight = 0.3f;
    public float bagWeight = 0.3f;

    private float totalWeight;
    private float containerRatio;
    private float utensilRatio;
    private float bagRatio;

    /// <summary>
    /// These multiply each category's share of the fund to give each option's cost.
    /// </summary>
    public float plasticContainerCostCoef = 0.9f;
    public float paperContainerCostCoef = 1.2f;    
    public float starchContainerCostCoef = 1.5f;
    public float plasticSpoonForkCostCoef = 0.7f;
    public float woodenChopsticksCostCoef = 0.8f;
    public float edibleSpoonCostCoef = 1.1f;
    public float plasticBagCostCoef = 0.6f;
    public float paperBagCostCoef = 1.0f;
    public float toteBagCostCoef = 1.4f;

    /// <summary>
    /// Base satisfaction change per option, applied before the random swing and any true-ending
    /// boost.
    /// </summary>
    public float plasticContainerSatf = 2.7f;
    /// <summary>
    /// This has no initializer, so it is 0 unless set in the Inspector.
    /// </summary>
    public float paperContainerSatf;
    public float starchContainerSatf = 2.4f;
    public float plasticSpoonForkSatf = 2.3f;
    public float woodenChopsticksSatf = 1.8f;
    public float edibleSpoonSatf = -0.5f;
    public float plasticBagSatf = 0.9f;
    public float paperBagSatf = -1f;
    public float toteBagSatf = 1.1f;

    /// <summary>
    /// The percent scales the base by a random factor in [1 − p, 1 + p]. The value sets the size of
    /// the additive part.
    /// </summary>
    public float satfRandomSwingPercent = 0.1f;
    public float satfRandomSwingValue = 0.1f;

    /// <summary>
    /// Used only on the true-ending line for the non-plastic options, where delta becomes (|delta|
    /// + booster) × coef.
    /// </summary>
    public float trueEndingSatfBooster = 1.0f;
    public float trueEndingSatfCoef = 2.0f;

    /// <summary>
    /// Last computed values. SetIncomingFundAndCost also pushes them to flowchart integer variables
    /// of matching names.
    /// </summary>
    public int incomingFund;
    public int incomingPlasticContainerCost;
    public int incomingPaperContainerCost;
    public int incomingStarchContainerCost;
    public int incomingPlasticSpoonForkCost;
    public int incomingWoodenChopsticksCost;
    public int incomingEdibleSpoonCost;
    public int incomingPlasticBagCost;
    public int incomingPaperBagCost;
    public int incomingToteBagCost;

    /// <summary>
    /// Option keys; each one has a flowchart boolean named key + "On".
    /// </summary>
    public string key_StarchContainer;
    public string key_EdibleSpoon;
    public string key_ToteBag;

    /// <summary>
    /// extraOption lists the three keys. unrevealedOption holds those not yet revealed and shrinks
    /// as they are revealed.
    /// </summary>
    public List<string> extraOption;
    public List<string> unrevealedOption;

    public GameObject extraMatchablePanel;
    public Button[] btnExtraColor;
    public Button btnExtraAll;

    void Awake()
    {
        // The first instance keeps the static reference and survives scene loads; any later copy
        // destroys its own GameObject.
        if (pControl == null)
        {
            DontDestroyOnLoad(gameObject);
            pControl = this;
        }
        else if (pControl != this)
        {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Ratios come first, so the cost and amount methods called later use normalized values.
        CalculateRatioUsingWeight();

        ResetExtraOptionList();
    }

    // Update is called once per frame
    void Update()
    {

    }

    //BTN
    public void ContinueGameFromFC()
    {
        // Runs the main story flowchart's "New Game" block.
        GeneralManager.gManager.fc_mainStory.ExecuteBlock("New Game");
    }

    //BTN
    public void StartNewGameFromFC()
    {
        if (DataManager.dManager.currBeatTimes != 0) //FALSE only when a player has never beat the game yet
        {

        }
    }

    public void CalculateRatioUsingWeight()
    {
        // With the defaults 0.4, 0.3 and 0.3 the total is 1 and the ratios are unchanged. Weights
        // of 2, 1 and 1 would give 0.5, 0.25 and 0.25.
        totalWeight = containerWeight + utensilWeight + bagWeight;
        containerRatio = containerWeight / totalWeight;
        utensilRatio = utensilWeight / totalWeight;
        bagRatio = bagWeight / totalWeight;
    }

    public void SetIncomingFundAndCost()
    {
        // For example, satisfaction 3.2 gives a fund of 6400. The container share is then 2560,
        // and the plastic container costs 2560 × 0.9 = 2304.
        incomingFund = Mathf.RoundToInt(fundPerSatf * DataManager.dManager.currSatisfaction);
        GeneralManager.gManager.fc_mainStory.SetIntegerVariable("incomingFund", incomingFund);

        float containerCost = incomingFund * containerRatio;
        float utensilCost = incomingFund * utensilRatio;
        float bagCost = incomingFund * bagRatio;

        incomingPlasticContainerCost = Mathf.RoundToInt(containerCost * plasticContainerCostCoef);
        incomingPaperContainerCost = Mathf.RoundToInt(containerCost * paperContainerCostCoef);
        incomingStarchContainerCost = Mathf.RoundToInt(containerCost * starchContainerCostCoef);
        GeneralManager.gManager.fc_mainStory.SetIntegerVariable("plasticContainerCost", incomingPlasticContainerCost);
        GeneralManager.gManager.fc_mainStory.SetIntegerVariable("paperContainerCost", incomingPaperContainerCost);
        GeneralManager.gManager.fc_mainStory.SetIntegerVariable("starchContainerCost", incomingStarchContainerCost);

        incomingPlasticSpoonForkCost = Mathf.RoundToInt(utensilCost * plasticSpoonForkCostCoef);
        incomingWoodenChopsticksCost = Mathf.RoundToInt(utensilCost * woodenChopsticksCostCoef);
        incomingEdibleSpoonCost = Mathf.RoundToInt(utensilCost * edibleSpoonCostCoef);
        GeneralManager.gManager.fc_mainStory.SetIntegerVariable("plasticSpoonForkCost", incomingPlasticSpoonForkCost);
        GeneralManager.gManager.fc_mainStory.SetIntegerVariable("woodenChopsticksCost", incomingWoodenChopsticksCost);
        GeneralManager.gManager.fc_mainStory.SetIntegerVariable("edibleSpoonCost", incomingEdibleSpoonCost);

        incomingPlasticBagCost = Mathf.RoundToInt(bagCost * plasticBagCostCoef);
        incomingPaperBagCost = Mathf.RoundToInt(bagCost * paperBagCostCoef);
        incomingToteBagCost = Mathf.RoundToInt(bagCost * toteBagCostCoef);
        GeneralManager.gManager.fc_mainStory.SetIntegerVariable("plasticBagCost", incomingPlasticBagCost);
        GeneralManager.gManager.fc_mainStory.SetIntegerVariable("paperBagCost", incomingPaperBagCost);
        GeneralManager.gManager.fc_mainStory.SetIntegerVariable("toteBagCost", incomingToteBagCost);
    }

    /// <summary>
    /// Builds one product's satisfaction change and writes it to the flowchart through
    /// SetSatfDeltaInFlowchart. The change is the base value times a random factor plus an additive
    /// part, with a possible true-ending boost.
    /// </summary>
    public void RandomizeSatfDelta(string productName)
    {
        // With the default swing of 0.1, the factor falls between 0.9 and 1.1.
        float fixedSatfPartsRandomSwingCoef = Random.Range(1f - satfRandomSwingPercent, 1f + satfRandomSwingPercent);

        float randomSatfPartsValue = 0f;
        // Below the midpoint of starting and target satisfaction, the additive part is a random
        // value within ±swing. At or above it, the additive part is a fixed −2 × swing, which
        // damps further gains. For example, a start of 2 and a target of 6 give a midpoint of 4.
        float mediumSatf = (DataManager.dManager.startingSatisfaction + DataManager.dManager.targetSatisfaction) / 2;
        if (DataManager.dManager.currSatisfaction < mediumSatf)
        {
            randomSatfPartsValue = Random.Range(-satfRandomSwingValue, satfRandomSwingValue);
        }
        else
        {
            randomSatfPartsValue = -satfRandomSwingValue * 2f;
        }

        float satfDelta = 0f;
        // Marks the options other than the plastic ones; only these get the true-ending boost.
        bool isPlasticRecycle = false;
        // An unknown name leaves satfDelta at 0, and 0 is what gets written.
        switch (productName)
        {
            case "PlasticContainer":
                satfDelta = plasticContainerSatf * fixedSatfPartsRandomSwingCoef + randomSatfPartsValue;
                break;
            case "PaperContainer":
                satfDelta = paperContainerSatf * fixedSatfPartsRandomSwingCoef + randomSatfPartsValue;
                isPlasticRecycle = true;
                break;
            case "StarchContainer":
                satfDelta = starchContainerSatf * fixedSatfPartsRandomSwingCoef + randomSatfPartsValue;
                isPlasticRecycle = true;
                break;
            case "PlasticSpoonFork":
                satfDelta = plasticSpoonForkSatf * fixedSatfPartsRandomSwingCoef + randomSatfPartsValue;
                break;
            case "WoodenChopsticks":
                satfDelta = woodenChopsticksSatf * fixedSatfPartsRandomSwingCoef + randomSatfPartsValue;
                break;
            case "EdibleSpoon":
                satfDelta = edibleSpoonSatf * fixedSatfPartsRandomSwingCoef + randomSatfPartsValue;
                isPlasticRecycle = true;
                break;
            case "PlasticBag":
                satfDelta = plasticBagSatf * fixedSatfPartsRandomSwingCoef + randomSatfPartsValue;
                break;
            case "PaperBag":
                satfDelta = paperBagSatf * fixedSatfPartsRandomSwingCoef + randomSatfPartsValue;
                isPlasticRecycle = true;
                break;
            case "ToteBag":
                satfDelta = toteBagSatf * fixedSatfPartsRandomSwingCoef + randomSatfPartsValue;
                isPlasticRecycle = true;
                break;
            default:
                Debug.Log("Invalid product name");
                break;
        }

        if (DataManager.dManager.isTrueEndingLine) //if true ending line
        {
            if (isPlasticRecycle)
            {
                // For example, −0.5 becomes 0.5, then 1.5 after the booster, then 3 after the
                // coefficient of 2.
                satfDelta = Mathf.Abs(satfDelta);
                satfDelta += trueEndingSatfBooster;
                satfDelta *= trueEndingSatfCoef;
            }
        }

        SetSatfDeltaInFlowchart(satfDelta);
    }

    /// <summary>
    /// Splits totalAddOnAmount by the category ratio, scales it by amountCoef, rounds, and adds the
    /// result to the counter for typeCode. For example, a total of 50 × 0.4 × 1 adds 20. An unknown
    /// product adds 0.
    /// </summary>
    public void AddNextAmountByProduct(string product, int typeCode, float amountCoef)
    {
        int incomingAmount = 0;
        switch (product)
        {
            case "Container":
                incomingAmount = Mathf.RoundToInt(GameplayControl.gpControl.totalAddOnAmount * containerRatio * amountCoef);
                break;
            case "Utensil":
                incomingAmount = Mathf.RoundToInt(GameplayControl.gpControl.totalAddOnAmount * utensilRatio * amountCoef);
                break;
            case "Bag":
                incomingAmount = Mathf.RoundToInt(GameplayControl.gpControl.totalAddOnAmount * bagRatio * amountCoef);
                break;
            default:
                Debug.Log("Invalid product type");
                break;
        }

        AddNextAmountSingleType(typeCode, incomingAmount);
    }

    public void AddNextAmountInSc(int typeCode)
    {
        // Type code 0 means all types: each of the five codes gets a fifth of scExtraAmount. For
        // example, 12 × 0.2 = 2.4 rounds to 2 each.
        if (typeCode == 0)
        {
            int allTypeCodeAmount = Mathf.RoundToInt(GameplayControl.gpControl.scExtraAmount * 0.2f);
            AddNextAmountSingleType(1, allTypeCodeAmount);
            AddNextAmountSingleType(11, allTypeCodeAmount);
            AddNextAmountSingleType(12, allTypeCodeAmount);
            AddNextAmountSingleType(13, allTypeCodeAmount);
            AddNextAmountSingleType(99, allTypeCodeAmount);
        }
        else
        {
            AddNextAmountSingleType(typeCode, GameplayControl.gpControl.scExtraAmount);
        }
    }

    /// <summary>
    /// Adds to GameplayControl's next-round counter for the code; an unknown code only logs.
    /// </summary>
    public void AddNextAmountSingleType(int newTypeCode, int newAmount)
    {
        switch (newTypeCode)
        {
            case 1:
                GameplayControl.gpControl.nextAmountType_1 += newAmount;
                break;
            case 11:
                GameplayControl.gpControl.nextAmountType_11 += newAmount;
                break;
            case 12:
                GameplayControl.gpControl.nextAmountType_12 += newAmount;
                break;
            case 13:
                GameplayControl.gpControl.nextAmountType_13 += newAmount;
                break;
            case 99:
                GameplayControl.gpControl.nextAmountType_99 += newAmount;
                break;
            default:
                Debug.Log("Invalid matchable type code");
                break;
        }
    }

    public void FundEvaluation()
    {
        // A negative fund lowers satisfaction by currFund × nFundSatfCoef times a random swing. It
        // then runs "Negative Fund"; otherwise the proposal simply finishes.
        if (DataManager.dManager.currFund < 0)
        {
            float fundSatfCoef = DataManager.dManager.currFund * nFundSatfCoef;

            float satfDelta = fundSatfCoef * Random.Range(1f - satfRandomSwingPercent, 1f + satfRandomSwingPercent);

            SetSatfDeltaInFlowchart(satfDelta);

            GeneralManager.gManager.fc_mainStory.ExecuteBlock("Negative Fund");
        }
        else
        {
            GeneralManager.gManager.fc_mainStory.ExecuteBlock("Proposal Finished");
        }
    }

    public void EndReport()
    {
        // Chooses the flowchart and block from the game status; any other status runs nothing.
        if (GeneralManager.gManager.currGS == GeneralManager.GameStatus.Gameplay)
        {
            GeneralManager.gManager.fc_mainStory.ExecuteBlock("End Report");
        }
        else if (GeneralManager.gManager.currGS == GeneralManager.GameStatus.GameplaySC)
        {
            GeneralManager.gManager.fc_challenge.ExecuteBlock("End Report SC");
        }
        else if (GeneralManager.gManager.currGS == GeneralManager.GameStatus.GameplayHC)
        {
            GeneralManager.gManager.fc_challenge.ExecuteBlock("End Report HC");
        }
    }

    public void TotalHeightEvaluation()
    {
        if (GeneralManager.gManager.currGS == GeneralManager.GameStatus.Gameplay)
        {
            // In both modes the run ends early only when the total height exceeds totalHtThreshold
            // while fewer than 5 years have passed. A GameplayHC status runs nothing.
            if (DataManager.dManager.totalHeight > totalHtThreshold && DataManager.dManager.numberOfYearPassed < 5)
            {
                GeneralManager.gManager.fc_mainStory.ExecuteBlock("Total Ht Exceeded");
            }
            else
            {
                GeneralManager.gManager.fc_mainStory.ExecuteBlock("Delta Ht Eval");
            }
        }
        else if (GeneralManager.gManager.currGS == GeneralManager.GameStatus.GameplaySC)
        {
            if (DataManager.dManager.totalHeight > totalHtThreshold && DataManager.dManager.numberOfYearPassed < 5)
            {
                GeneralManager.gManager.fc_challenge.ExecuteBlock("Game Over");
            }
            else
            {
                GeneralManager.gManager.fc_challenge.ExecuteBlock("End Eval SC");
            }
        }
    }

    public void DeltaHeightEvaluation()
    {
        // For example, a delta of 8 with threshold 5 and coefficient 1.1 gives a satisfaction
        // change of −3.3.
        if (DataManager.dManager.deltaHeight > deltaHtThreshold)
        {
            float satfDeduction = -(DataManager.dManager.deltaHeight - deltaHtThreshold) * deltaHtSatfCoef;

            SetSatfDeltaInFlowchart(satfDeduction);

            GeneralManager.gManager.fc_mainStory.ExecuteBlock("Delta Ht Exceeded");
        }
        else
        {
            GeneralManager.gManager.fc_mainStory.ExecuteBlock("End Eval");
        }
    }

    public void SetRecycleIncomeByCurrScore()
    {
        // For example, a score of 500 × 0.08 gives an income of 40.
        GeneralManager.gManager.fc_mainStory.SetIntegerVariable("recycleIncome", Mathf.RoundToInt(DataManager.dManager.currScore * recycleIncomeCoef));
    }

    public void FinalJudgment()
    {
        if (GeneralManager.gManager.currGS == GeneralManager.GameStatus.Gameplay)
        {
            // Reaching the target exactly counts as a good end.
            if (DataManager.dManager.currSatisfaction < DataManager.dManager.targetSatisfaction)
            {
                GeneralManager.gManager.fc_mainStory.ExecuteBlock("Bad End");
            }
            else
            {
                GeneralManager.gManager.fc_mainStory.ExecuteBlock("Good End");
            }
        }
        else if (GeneralManager.gManager.currGS == GeneralManager.GameStatus.GameplaySC)
        {
            DataManager.dManager.UpdateFinalResultPanelText();
            GameplayControl.gpControl.finalResultPanel.SetActive(true);
            DataManager.dManager.frTotalScoreText.gameObject.SetActive(true);
            DataManager.dManager.frTotalHeightText.gameObject.SetActive(false);

            // Only a score above entry 2 is recorded. It overwrites that entry with the "{NoName}"
            // placeholder, and the name field is shown.
            if (DataManager.dManager.totalScore > DataManager.dManager.scRankingEntry[2].score)
            {
                DataManager.dManager.scRankingEntry[2].score = DataManager.dManager.totalScore;
                DataManager.dManager.scRankingEntry[2].name = "{NoName}";
                GameplayControl.gpControl.frNameInputField.gameObject.SetActive(true);
            }
            else
            {
                GameplayControl.gpControl.frNameInputField.gameObject.SetActive(false);
            }
        }
        else if (GeneralManager.gManager.currGS == GeneralManager.GameStatus.GameplayHC)       
        {
            DataManager.dManager.UpdateFinalResultPanelText();
            GameplayControl.gpControl.finalResultPanel.SetActive(true);
            DataManager.dManager.frTotalScoreText.gameObject.SetActive(false);
            DataManager.dManager.frTotalHeightText.gameObject.SetActive(true);

            // The height ranking runs lowest first, so a total height lower than entry 2 takes its
            // place.
            if (DataManager.dManager.totalHeight < DataManager.dManager.hcRankingEntry[2].height)
            {
                DataManager.dManager.hcRankingEntry[2].height = DataManager.dManager.totalHeight;
                DataManager.dManager.hcRankingEntry[2].name = "{NoName}";
                GameplayControl.gpControl.frNameInputField.gameObject.SetActive(true);
            }
            else
            {
                GameplayControl.gpControl.frNameInputField.gameObject.SetActive(false);
            }
        }

        // Saves after every branch, including a status that matches none.
        DataManager.dManager.Save();
    }

    /// <summary>
    /// Writes satfDelta to the main story flowchart, rounded to two decimals. Nonzero values
    /// smaller than 0.01 in magnitude are pushed out to ±0.01 so they survive the rounding. For
    /// example, 0.004 becomes 0.01 and 1.234 becomes 1.23, while exactly 0 stays 0.
    /// </summary>
    public void SetSatfDeltaInFlowchart(float newSatfDelta)
    {
        float resultSatfDelta = newSatfDelta;
        //Adjustment
        {
            if (resultSatfDelta > 0f && resultSatfDelta < 0.01f)
            {
                resultSatfDelta = 0.01f;
            }
            else if (resultSatfDelta < 0f && resultSatfDelta > -0.01f)
            {
                resultSatfDelta = -0.01f;
            }

            resultSatfDelta = (float)System.Math.Round(resultSatfDelta, 2);
        }

        GeneralManager.gManager.fc_mainStory.SetFloatVariable("satfDelta", resultSatfDelta);
    }

    //BTN
    public void RevealExtraOptionRandomly()
    {
        if (unrevealedOption.Count > 0) //Only reveal when there are still unrevealed options
        {
            // The integer Random.Range excludes its upper bound, so any index from 0 to Count − 1
            // may be picked.
            string revealedOption = unrevealedOption[Random.Range(0, unrevealedOption.Count)];
            unrevealedOption.Remove(revealedOption);

            ResetExtraOptionList();
        }

        // The flowchart booleans are refreshed even when nothing was left to reveal.
        UpdateRevealedOptionsInFlowchart();
    }

    public void UpdateRevealedOptionsInFlowchart() //Using boolean for flowchart to access for
    {
        // Each key's boolean is true exactly when the key is no longer in unrevealedOption.
        for (int i = 0; i < extraOption.Count; i++)
        {
            if (unrevealedOption.Contains(extraOption[i]))
            {
                GeneralManager.gManager.fc_mainStory.SetBooleanVariable(extraOption[i] + "On", false);
            }
            else
            {
                GeneralManager.gManager.fc_mainStory.SetBooleanVariable(extraOption[i] + "On", true);
            }
        }
    }

    public void ResetExtraOptionList()
    {
        // Rebuilds the list from the three key fields and leaves unrevealedOption as it is.
        extraOption = new List<string>() { key_StarchContainer, key_EdibleSpoon, key_ToteBag };
    }

    public void ResetExtraOptionBoolInFlowchart()
    {
        for (int i = 0; i < extraOption.Count; i++)
        {
            GeneralManager.gManager.fc_mainStory.SetBooleanVariable(extraOption[i] + "On", false);
        }
    }

    public void ResetExtraMatchablePanel()
    {
        // Shows every color button and hides the all-types button.
        for (int i = 0; i < btnExtraColor.Length; i++)
        {
            btnExtraColor[i].gameObject.SetActive(true);
        }
        btnExtraAll.gameObject.SetActive(false);
    }

    //From game below
    public void CallExtraMatchable(int newTypeCode)
    {
        // Hides the chosen type's button; code 0 is the all-types button. Type 99 has no button
        // here and only logs, but AddNextAmountInSc still adds its amount.
        switch (newTypeCode)
        {
            case 0:
                btnExtraAll.gameObject.SetActive(false);
                break;
            case 1:
                btnExtraColor[0].gameObject.SetActive(false);
                break;
            case 11:
                btnExtraColor[1].gameObject.SetActive(false);
                break;
            case 12:
                btnExtraColor[2].gameObject.SetActive(false);
                break;
            case 13:
                btnExtraColor[3].gameObject.SetActive(false);
                break;
            default:
                Debug.Log("Invalid matchable type code");
                break;
        }

        extraMatchablePanel.SetActive(false);

        AddNextAmountInSc(newTypeCode);

        // Closes the panel first, then returns the challenge flowchart to its "Gameplay" block.
        GeneralManager.gManager.fc_challenge.ExecuteBlock("Gameplay");
    }
}
