/*
 * Static access to device and app information: identifiers, versions, clipboard, memory and
 * installed-app checks. In this code each query returns a fixed value with no native call.
 * Identifier results are cached in static fields on the first call outside the editor.
 * GetValtaroId builds a hashed per-app id from the application identifier and the advertising id.
 * GetPlistDict parses a delimited key/value string and records appId as a side effect.
 */
namespace PM.Utils
{
using ValvitixExtension;

using UnityEngine;
using Prime31;
using  System.Collections.Generic;

public class PMNativeUtils : AbstractManager
{
	static PMNativeUtils instance;
	static GameObject go;
	/// <summary>
	/// These caches start as null, and null means not resolved yet; the getters below test for it
	/// before filling them.
	/// </summary>
	static string idForVendor;
	static string valtaroId;
	static string advertisingId;
	static string deviceType;
	static string deviceTypeString;
    /// <summary>
    /// Set only by GetPlistDict when the parsed data has an appId key; it stays null otherwise.
    /// </summary>
    public static string appId;

	static string _GetMCC() {
		return string.Empty;
	}

	static  void _PMClearNotifications() {
		return;
	}

	static  string _GetAppVersion() {
		return "-1";
	}
	static  string _GetBuildVersion() {
		return "-1";
	}
	static  string _GetBundleIdentifier() {
		return string.Empty;
	}
	static  string _GetPlist(string filename) {
		return string.Empty;
	}
	static  bool _CanShowAppstoreInWindow() {
		return false;
	}
	static  float _GetOSVersion() {		
		return 1f;
	}
	static  string _GetOSVersionString() {		
		return "1";
	}
	static  string _GetAppstoreLang() {
		return "US";
	}
	static  string _GetDeviceLang() {
		return "en";
	}
	static  bool _HasApp(string productName) {
			return false;
	}
	static  bool _HasAppByScheme(string schemeName) {
			return false;
	}
	static  bool _HasAppById(string appId) {
		return false;
	}
	static  string _GetDeviceType() {
		return string.Empty;
	}

	static  string _GetDeviceTypeString() {
		return string.Empty;
	}

	static  int _GetFPS() {
		return -1;
	}

	static  string _GetAdvertisingId() {
		return string.Empty;
	}

	static  string _GetIdForVendor() {
		return string.Empty;
	}

	static  bool _IsLimitedAdTracking() {
		return false;
	}

	static  string _GetDocumentsPath() {
		return string.Empty;
	}

	static  void _CopyToClipboard( string clipboard ) {
		return;
	}

	static  string _PasteFromClipboard() {
		return string.Empty;
	}

	static  void _FunWithViews() {
		return;
	}

	static  bool _IsWhatsAppAvailable() {
		return false;
	}

	static  void _SendWhatsAppMessage( string message ) {
		return;
	}

	static bool _PMIsTablet(){
		return true;
	}
	
	static  string _GetReceiptPath()
	{
		return string.Empty;
	}
	
	static  string _GetReceipt()
	{
		return string.Empty;
	}
	public static string GetReceipt()
	{
		return string.Empty;
	}
	
	public static string GetReceiptPath()
	{
		return string.Empty;
	}
	
	public static string GetMCC()
	{
		// Returns empty in the editor and in players alike. PMLocalizationManager treats that as
		// no MCC and falls back to the IP country and region.
		if (Application.isEditor)
		{
			return string.Empty;
		}
		
		return string.Empty;
	}
	
	public static bool IsTablet()
	{
		if (Application.isEditor)
		{
			return true;
		}
		else
		{
			return true;
		}		
	}
	
	public static void PMClearLocalNotifications()
	{
		return;
	}

	public static bool IsWhatsAppAvailable() {
			return false;

	}

	public static void SendWhatsAppMessage(string message) {
		if (Application.isEditor)
			return;
	}

	public static void FunWithViews() {
		if (Application.isEditor)
			return;
	}

	public static string PasteFromClipboard() {
		if (Application.isEditor)
			return string.Empty;

		Debug.Log("PasteFromClipboard NOT SUPPORTED ON THAT PLATFORM");
		return string.Empty;
	}

	public static int GetFPS() {
		if (Application.isEditor) {
			return 0;
		} else {
			Debug.LogWarning ("GetFPS not available on android device");
			return 0;
		}
	}

	public static string GetIdForVendor() {
			// In the editor the value is returned without being cached. Outside the editor it is
			// stored on the first call and reused after that.
			if (idForVendor == null) {
				if (Application.isEditor) {
					return "ABBA";
				} else {
                    idForVendor = "ABBA";
				}
			}
			if (PMLogger.DEBUG) {
				// Logged at LOW, so it appears only when PMLogger.LogLevel is LOW or lower.
				PMLogger.Log ("ID FOR VENDOR=" + idForVendor,PMLogLevel.LOW);
			}
			return idForVendor;
	}

	public static string GetValtaroId() {
		// Computed once and cached for the rest of the process, in the editor too, unlike the ids
		// it reads.
		if (valtaroId == null) {
			string appIdentifier = Application.identifier;

			// For this one identifier the vendor id is used directly, with no hashing.
			if (appIdentifier == "com.valtarogames.DancingBall") {
				valtaroId = GetIdForVendor ();
			} else {
				string advertisingId = PMNativeUtils.GetAdvertisingId ();

                // Two MD5 rounds. For identifier "a.b.c" with advertising id X: deviceId =
                // MD5("a.b.cX"), then valtaroId = MD5("a.b" + deviceId). The full identifier still
                // affects the result through the first hash.
                string deviceId = PMIOSApplicationInfo.CreateMD5(appIdentifier + advertisingId);
				// With fewer than two segments, the full identifier is kept for the second hash.
				string[] identifier = appIdentifier.SplitWithoutEmpty('.');
				if (identifier.Length >= 2)
					appIdentifier = identifier[0] + "." + identifier[1];

				valtaroId = PMIOSApplicationInfo.CreateMD5(appIdentifier + deviceId);
			}

            
		}
		if (PMLogger.DEBUG) {
			PMLogger.Log ("PMNativeUtils :: GetValtaroId :: " + valtaroId);
		}
		return valtaroId;
	}

	public static bool IsLimitedAdTracking() {
		return false;
	}

	/// <summary>
	/// Same caching rule as GetIdForVendor. This value feeds the first hash in GetValtaroId.
	/// </summary>
	public static string GetAdvertisingId() {
			if (advertisingId == null) {
				if (Application.isEditor) {
					return "ABBA";
				} else {
					advertisingId = "ABBA";
				}
			}
			if (PMLogger.DEBUG) {
				PMLogger.Log ("ADVERTISING_ID=" + advertisingId,PMLogLevel.LOW);
			}
			return advertisingId;
	}

	public static string GetDeviceTypeString() {
		if (deviceTypeString == null) {
			if (Application.isEditor) {
				return "Unknown";
			} else {
                deviceTypeString = "Unknown";
			}
		}
		return deviceTypeString;
	}

	public static PMDeviceType GetDeviceType() {
		// Every path returns PMDeviceType.Unknown; the string cache does not affect the result.
		if (deviceType == null) {
			if (Application.isEditor) {
				return PMDeviceType.Unknown;
			} else {
                deviceType = "Unknown";
			}
		}

		return PMDeviceType.Unknown;
	}

	public static bool IsOpenGL2Enabled()
	{
	    return true;
	}

	public static bool HasAppInstalledById(string appId)
	{       
			return false;
	}

	public static bool HasAppInstalledByScheme(string schemeName)
	{
		return false;
	}

	public static bool HasAppInstalled(string productName) {
			return false;
	}

	public static string GetAppstoreLang() {
        return "US";
	}

	public static string GetDeviceLang()
    {
            return "EN";
    }

	public static float GetOSVersion() {
		return 4.6f;
	}

	public static string GetOSVersionString() {
		// Reports the Unity engine version, not the device OS version.
		return Application.unityVersion;
	}

	private static PMNativeUtils GetInstance()
	{
		// Created on the first call and kept across scene loads; later calls reuse the same
		// component.
		if(instance == null)
		{
			go = new GameObject();
			instance = go.AddComponent<PMNativeUtils>();
			GameObject.DontDestroyOnLoad(go);
		}

		return instance;
	}

	public static bool CanShowAppstoreInWindow()
	{
		if (Application.isEditor) {
			return false;
		}
		
		Debug.Log("PMNativeUtils CanShowAppstoreInWindow");
		return false;
	}

	public static string GetBundleIdentifier() {
		return "com.ValvitixMedia.NewPluginManager";
	}

	public static string GetAppVersion() {
		return "1.0";
	}

	public static string GetBuildVersion() {
		return "1.0";
	}

	public static Dictionary<string, string> GetPlistDict(string filename) {

		Dictionary<string, string> dict = new Dictionary<string, string>();

		string dictString = _GetPlist(filename);
		// The input alternates keys and values separated by <;;;> and is read two items at a time,
		// so a trailing unpaired item is ignored. For example, "appId<;;;> 123 <;;;>name<;;;>x"
		// gives {appId:123, name:x}. An empty string gives one item and an empty dictionary.
		string[] items = dictString.Split(new string[]{"<;;;>"}, System.StringSplitOptions.None);
		for (int i = 0; i + 1 < items.Length; i+=2) {
			Debug.Log(items[i] + " === " + items[i+1]);
			// Add throws ArgumentException if a trimmed key appears twice.
			dict.Add(items[i].Trim(), items[i+1].Trim());
            if (items[i].Trim() == "appId") {
                appId = items[i + 1].Trim();
            }
		}
		return dict;
	}

	public static float GetFreeVirtualMemory()
	{
		return 0;
	}

	public static float GetTotalUsedMemory()
	{
		return 0;
	}

	public static float GetAppUsedMemory()
	{
		return 0;
	}
}
}
