/*
 * Runs a win-or-lose wheel with one free spin and one paid extra spin. Each time the object is
 * enabled it resets to the first-spin state, sizes the pie and slices from the win chance and
 * shows only the spin button. A spin raises the start event, which disables the listed colliders,
 * then turns the needle in a coroutine. It reads the final angle against the win arc and raises
 * the win or lose event. The finish event then re-enables the colliders and sets the buttons from
 * the state chosen when the spin began.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Roulette : MonoBehaviour
{
    /// <summary>
    /// Static, so every roulette shares one extra-spin price.
    /// </summary>
    public static int CostOfExtraSpin = 20;
    
    public TweenVector3 needle;
    public UISprite visualPie;
    public RouletteThumbnails slices;

    /// <summary>
    /// A fraction from 0 to 1 that sets both the pie fill and the width of the winning arc.
    /// </summary>
    [ReadOnly]
    public float chanceToWin;

    public Sprite winThumbnail;
    public Sprite loseThumbnail;

    [Header("Button references")]
    public GameObject extraSpinButton;
    public GameObject spinButton;
    public GameObject nextLevelButton;
    public List<BoxCollider> buttonsDisabledDuringSpin;

    public RouletteEvents OnRouletteWin;
    public RouletteEvents OnRouletteLose;
    public RouletteEvents OnRouletteSpinFinish;
    public RouletteEvents OnRouletteSpinStart;

    public RouletteState state;


    public Currency.NAME currencyUsedForSpin;

    public delegate void RouletteEvents();

    /// <summary>
    /// Subscribed once here, so the handlers stay in place across repeated OnEnable resets.
    /// </summary>
    void Awake()
    {      
        OnRouletteSpinStart +=  DisableConflictButtons;
        OnRouletteSpinFinish += UpdateMainButtonsState;
        OnRouletteSpinFinish += EnableConflictButtons;
    }

    void OnEnable()
    {
        state = RouletteState.WaitingFirstSpin;
        SetChanceToWin();
        UpdateMainButtonsState();
    }
    void SetChanceToWin()
    {
        chanceToWin = CalculateChanceToWin();
        visualPie.fillAmount = chanceToWin;
        PlaceIconsOfEachVisualSlice();      
    }

    /// <summary>
    /// Always a half chance, so the winning arc covers 180 degrees.
    /// </summary>
    float CalculateChanceToWin()
    {
        return .5f;
    }

    void PlaceIconsOfEachVisualSlice()
    {
        List<RouletteSlice> thumbnails = new List<RouletteSlice>();
        RouletteSlice win  = new RouletteSlice();
        win.sizeInPercentage = chanceToWin;
        win.thumbnail = winThumbnail;

        RouletteSlice lose = new RouletteSlice();
        // The two slices add up to the whole wheel.
        lose.sizeInPercentage  = 1f- chanceToWin;
        lose.thumbnail = loseThumbnail;

        thumbnails.Add(win);
        thumbnails.Add(lose);
        slices.Execute(thumbnails);
    }

    void UpdateMainButtonsState()
    {
        switch(state)
        {
            case RouletteState.WaitingFirstSpin:
                spinButton.SetActive(true);
                extraSpinButton.SetActive(false);
                nextLevelButton.SetActive(false);
            break;

            case RouletteState.FirstSpinExecuted:
                spinButton.SetActive(false);
                extraSpinButton.SetActive(true);
                nextLevelButton.SetActive(true);
                break;

            case RouletteState.PaidSpinExecuted:
                spinButton.SetActive(false);
                extraSpinButton.SetActive(false);
                nextLevelButton.SetActive(true);
            break;
        }
    }

    public void ExecuteExtraSpin()
    {
        // Example: with a cost of 20 and 15 in the wallet, only the toast shows and the state
        // stays unchanged.
        if(CostOfExtraSpin > MainReferences.PresentationLayer.services.wallet.GetByName(currencyUsedForSpin).value )
        {
           
            ToastManager.Show(LabelLocalizationManager.GetLabelWithInsertion("error_not_enough_currency", LabelLocalizationManager.GetLabel(currencyUsedForSpin.ToString()) ), ToastManager.DefaultDuration);
        }
        else
        {
            MainReferences.PresentationLayer.services.wallet.DecreaseBy(currencyUsedForSpin, CostOfExtraSpin);
            Spin(true);
            // State is set after the coroutine starts but before it finishes, so the finish event
            // shows the buttons for the paid state.
            state = RouletteState.PaidSpinExecuted;
        }
    }

    public void FirstSpin()
    {
        Spin(false);
        // The first spin is free; the finish event then shows both the extra-spin and next-level
        // buttons.
        state = RouletteState.FirstSpinExecuted;
        
    }

    public void Spin(bool isThisAPaidSpin)
    {
        if(OnRouletteSpinStart != null)
            OnRouletteSpinStart();

        StartCoroutine(SpinRoulette(isThisAPaidSpin));           
    }

    IEnumerator SpinRoulette(bool isThisAPaidSpin)
    {
        
        // The target angle lies between -2300 and -1360 degrees, which gives several full turns
        // before stopping.
        float randomDegrees = Random.Range(-1360f, -1360f-940f);
        needle.from = needle.transform.rotation.eulerAngles;
        needle.to = new Vector3(0,0,randomDegrees);
            
        needle.Play(true);
            
        // Waits for the whole tween before reading the result.
        yield return new WaitForSeconds(needle.duration);
               

        // eulerAngles.z is normalized to 0 to 360 degrees; with a chance of 0.5, any stop at or
        // below 180 degrees wins.
        float currentResult = needle.transform.rotation.eulerAngles.z;
        float currentWinRotation = chanceToWin * 360f;//as this should always be equal to the pie occupied by the chance of winning, I calculate this value with the chance of winning instead of using the array. 

        if(currentResult <= currentWinRotation)
            Win();
        else
            Lose();


        // Waits one frame after the win or lose handlers before raising the finish event.
        yield return null;
        if(OnRouletteSpinFinish !=null)
            OnRouletteSpinFinish();

        
    }

    void DisableConflictButtons()
    {
        foreach(BoxCollider button in buttonsDisabledDuringSpin)
        {
           button.enabled = false; 
        }
    }

    void EnableConflictButtons()
    {
        foreach(BoxCollider button in buttonsDisabledDuringSpin)
        {
           button.enabled = true; 
        }
    }

    void Win()
    {
        Debug.Log("You Won!");
        if(OnRouletteWin != null)
            OnRouletteWin();      
    }

    void Lose()
    {
        Debug.Log("You Lost!");
        if(OnRouletteLose != null)
            OnRouletteLose();      
    }

    /// <summary>
    /// Drives which of the three main buttons are shown.
    /// </summary>
    public enum RouletteState
    {
        WaitingFirstSpin,
        FirstSpinExecuted,
        PaidSpinExecuted
    }
    
}
