/*
 * Counts down a crafting job of Workshop.MinutesToCraftItem minutes from a start moment given to
 * Init or SpeedUpCalled. While running it writes the remaining time as hours, minutes and seconds
 * every frame. Once the elapsed time reaches the duration, it clears running before notifying the
 * item crafter, so completion fires once.
 */
using UnityEngine;
using System;

public class CraftingTimer : MonoBehaviour 
{
    public UILabel timer;
    public UILabel initialDurationOfCraftingLabel;

    public ItemCraftingCard itemCrafter;
    public DateTime craftingStartedMoment;

    public bool running = false;


    void Start()
    {
        initialDurationOfCraftingLabel.text = Workshop.MinutesToCraftItem/60 + "h";
    }

	void Update () 
    {
	    if(running)
        {
            TimeSpan timeCounter = DateTime.UtcNow - craftingStartedMoment;
		    float minutes = Workshop.MinutesToCraftItem - (float)timeCounter.TotalMinutes;
            // Example with a 90 minute duration and 15.5 minutes elapsed: minutes is 74.5, hours
            // is 74/60 = 1, and the label shows 01:14 plus the remaining seconds modulo 60.
            float hours = (int)minutes/60;
            float seconds = Workshop.MinutesToCraftItem*60 - (float)timeCounter.TotalSeconds;
  
            if(timeCounter.TotalSeconds < Workshop.MinutesToCraftItem *60)
            {
                timer.text = String.Format("{0:00}:{1:00}:{2:00}", hours, (int)minutes%60, (int)seconds%60);
            }
            else
            {
                TimerCompleted();    
            }	    	
        }   
	}

	/// <summary>
	/// Restarting from the given moment; a moment far enough in the past makes the next Update
	/// complete the job at once.
	/// </summary>
	public void SpeedUpCalled(DateTime beginningOfTimes)
	{
		Init(beginningOfTimes);
	}
		

    public void Init(DateTime startMoment)
    {
        craftingStartedMoment = startMoment;
        running = true;
    }

    void TimerCompleted()
    {
        Debug.Log("Timer Completed called!");
        running = false;
        itemCrafter.CraftingCompleted();
    }
}
