// Stand-in for the ECPN push-notification plug-in (ECPNManager): registering prints.
using UnityEngine;

public static class ECPNManager
{
	public static void RegisterForPushNotificaions() { EngineHost.Print("[push] registered"); }
}
