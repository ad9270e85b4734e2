/*
 * Stores power-up counts in PlayerPrefs under the salted hash of the type name and applies a
 * power-up's effect when one is used. Most power-ups are deducted at once with a brief camera
 * zoom. GongerVision is deducted only when JustScored runs after a successful activation. Every
 * count change refreshes the text of each PowerupButton-tagged object.
 */
using UnityEngine;
using System.Collections;

public class PowerupManager : Singleton<PowerupManager> 
{
	public bool	waitingToDeductGongerVision = false;
	
	// Use this for initialization
	private void Start () 
	{
	}
	
	public int GetPowerupCount(PowerupType type)
	{
		// Keys depend on HashManager's salts, so changing the salts makes saved counts
		// unreachable. A missing key reads as 0.
		string powerupHash = Singleton<HashManager>.Instance.GetSHAHash(type.ToString());
	
		int amount = PlayerPrefs.GetInt(powerupHash);
		return amount;
	}
	
	public void SetPowerupCount(PowerupType type, int amount)
	{
		string powerupHash = Singleton<HashManager>.Instance.GetSHAHash(type.ToString());
		
		PlayerPrefs.SetInt(powerupHash, amount);		
	}
	
	/// <summary>
	/// No lower bound is applied. The new total is saved and returned.
	/// </summary>
	public int ModifyPowerupCountByAmount(PowerupType type, int amount)
	{
		int currentAmount = GetPowerupCount(type);
		
		currentAmount += amount;
		
		SetPowerupCount(type, currentAmount);
		
		UpdatePowerupButtonText();
		
		return currentAmount;
	}
	
	
	/// <summary>
	/// Returns true whenever the count is positive, even if the effect fails, and false only when
	/// none are left.
	/// </summary>
	public bool ActivatePowerup(PowerupType type)
	{
		int amount = GetPowerupCount(type);
		
		bool deductCountNow = true;
		
		if(amount > 0)
		{
			bool success = false;
				
			switch(type)
			{
				
				case PowerupType.TimeReset:
					TimeManager timeManager = GameObject.Find("TimeManager").GetComponent<TimeManager>();
					
					timeManager.ResetTime();
					
					success = true;
					break;
					
				case PowerupType.GongerVision:
					PuckControl puckControl = GameObject.Find("Puck").GetComponent<PuckControl>();
					
					success = puckControl.ActivateGongerVision();
					
					if(success)
						SetToWaitTillScoreToDeductPowerup();
					
					// Deduction waits for JustScored. A failed activation deducts nothing.
					deductCountNow = false;
					break;
					
				case PowerupType.WindStomper:
					LevelSettings.instance.wind.x = 0;
					LevelSettings.instance.wind.y = 0;
					
					success = true;
					break;
				
				default:
					break;
			}
			
				
			if(success && deductCountNow)
			{
				ModifyPowerupCountByAmount(type, -1);
				
				DoCoolPowerupEffect();
			}
			
			return true;		
		}
		else
			return false;
	}
	
	private void SetToWaitTillScoreToDeductPowerup()
	{
		waitingToDeductGongerVision = true;
	}
	
	/// <summary>
	/// Deducts one pending GongerVision and always clears the flag, so a later goal does not deduct
	/// it again.
	/// </summary>
	public void JustScored()
	{
		if(waitingToDeductGongerVision)
		{
			ModifyPowerupCountByAmount(PowerupType.GongerVision, -1);
		}
		
		waitingToDeductGongerVision = false;
	}
	
	private void UpdatePowerupButtonText() 
	{
		GameObject[] powerupButtons = GameObject.FindGameObjectsWithTag("PowerupButton");
		foreach(GameObject powerupButton in powerupButtons)
		{
			powerupButton.GetComponent<PowerupButton>().UpdateText();
		}
	}
	
	
	private void DoCoolPowerupEffect()
	{
		GameObject camObj = GameObject.FindGameObjectWithTag("MainCamera");
		if(camObj)
		{
			Camera cam = camObj.GetComponent<Camera>();
			
			float orig = cam.fieldOfView;
			
			// Narrows the field of view to 90% over 0.1 s, then the coroutine restores it, so 60
			// degrees dips to 54.
			TweenFOV.Begin(cam.gameObject, 0.1f, orig * 0.9f);
			
			StartCoroutine(ResetCameraToFOW(cam, orig));
		}
	}
	
	private IEnumerator ResetCameraToFOW(Camera cam, float FOV)
	{
		yield return new WaitForSeconds(0.1f);
	
		TweenFOV.Begin(cam.gameObject, 0.1f, FOV);
		
	}
	
	public static void Reset()
	{
		Singleton<PowerupManager>.Instance.waitingToDeductGongerVision = false;
	}
}
