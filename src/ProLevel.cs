/*
 * Raises StageIncreased for each stage a pro level's score reaches. Stages start at 1 and advance
 * only while a handler is subscribed.
 */
using UnityEngine;

public class ProLevel : MonoBehaviour 
{
	public static ProLevel instance;
	
	public int proLevelNumber = 0;
	
	private int stage = 1;
	private int[] stageThresholds = new int[] {2000,5000,8000,15000,25000,40000};
	
	public delegate void StageEvent(int proLevel, int stage);
	public event StageEvent StageIncreased;

	// Use this for initialization
	private void Awake () 
	{
		instance = this;

        if (GlobalDebug.EASY_PRO_LEVEL_STAGES)
        {
            stageThresholds = new int[] { 50, 100, 150, 200, 250, 700 };
        }
    }

	
	private void Start () 
	{
		if(proLevelNumber == 0)
			Debug.LogError("Pro Level Number has not been assigned. Please assign the number that corresponds with this level");
	}
	
	public void CheckScore(int score)
	{
		if(StageIncreased != null)
		{
			if(stage <= stageThresholds.Length)
			{
				// Stage increments inside the loop, so one call can pass several stages. A score
				// of 5000 at stage 1 reaches stage 3.
				for(int i=0; i < stageThresholds.Length; i++)
				{
					if(stage == i+1 && score >= stageThresholds[i])
					{
						IncreaseStage();
					}
				}
			}
			else
			{
				// Past the last threshold, each stage needs another 10000. At stage 7, advancing
				// needs a score above 50000.
				int stepsOver = (stage - stageThresholds.Length);
				int thresholdOver = stageThresholds[stageThresholds.Length-1];
				
				if(score > (stepsOver*10000) + thresholdOver)
					IncreaseStage();
			}
		}
	}
	
	public void IncreaseStage()
	{
		stage++;
		StageIncreased(proLevelNumber, stage);
		Debug.Log("Stage increased to stage " + stage);
	}
}
