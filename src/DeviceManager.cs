/*
 * Holds the device's RAM and CPU classes in static fields, which Awake sets to High and Fast.
 * GetPreloadName returns "FullPreload" unless RAM is Low, in which case it returns null.
 */
using UnityEngine;

public class DeviceManager : MonoBehaviour {

	public enum DeviceRamType{
		High,
		Medium,
		Low
	}

	public enum DeviceCPUType{
		Fast,
		Medium,
		Slow
	}

    public static DeviceRamType currentRamType;
    public static DeviceCPUType currentCPUType;

	// Use this for initialization
	void Awake () {
        currentCPUType = DeviceCPUType.Fast;
        currentRamType = DeviceRamType.High;
	}
	
    public static string GetPreloadName () {
        if(currentRamType == DeviceRamType.Low) {
            return null;
        }else {
            return "FullPreload";
        }
    }

}
