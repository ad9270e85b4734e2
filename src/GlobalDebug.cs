/*
 * Static debug switches read at startup. When set, Start adds 1000 store credit and 30 of each of
 * three powerup types. The other flags are not read in this file, and as a Singleton this
 * component registers itself in Awake.
 */
using UnityEngine;

public class GlobalDebug : Singleton<GlobalDebug>  {
    public static bool FREE_IN_APP_PURCHASES = false;
    public static bool ADD_MONEY_ON_STARTUP;
    public static bool GRANT_FREE_POWERUPS_ON_STARTUP;
    public static bool UNLOCK_ALL_LEVELS;
    public static bool EASY_PRO_LEVEL_STAGES;
    public static bool CONSUME_ALL_IN_APP_PURCHASES_ON_STARTUP;

    void Start () {
        if(ADD_MONEY_ON_STARTUP) {
            StoreManager.addCredit(1000);
        }
        if(GRANT_FREE_POWERUPS_ON_STARTUP) {
            PowerupManager.Instance.ModifyPowerupCountByAmount(PowerupType.GongerVision,30);
            PowerupManager.Instance.ModifyPowerupCountByAmount(PowerupType.WindStomper,30);
            PowerupManager.Instance.ModifyPowerupCountByAmount(PowerupType.TimeReset,30);
        }
    }
}
