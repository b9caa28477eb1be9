/*
 * Decides whether the device is in the EU from three sources: the mobile country code, a geo-IP
 * lookup and the device region. A singleton, created on first use and kept across scene loads,
 * reads the MCC and region at once in Initialize. It then starts a download coroutine, plus a
 * timeout coroutine unless the timeout is zero or less. Whichever finishes first calls
 * OnLocalizationDownloadFinished, which recomputes the EU flag, sets IsReady and raises
 * LocalizationManagerReadyEvent. _downloadingInProgress stays blocked while the request is
 * running, and that is how the timeout knows the download is still pending.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

namespace PM.Utils
{
	/// <summary>
	/// PM localization manager.
	/// </summary>
	public class PMLocalizationManager : MonoBehaviour
	{
		/// <summary>
		/// Raised when localization settles; handlers added after that are not called, so late
		/// readers should check IsReady.
		/// </summary>
		public static event Action LocalizationManagerReadyEvent;

		/// <summary>
		/// The instance.
		/// </summary>
		private static PMLocalizationManager instance;
		private bool _isInEU;
		private bool _isReady;
		private bool _isTimeoutFired;
		/// <summary>
		/// Becomes true when a usable MCC is found at startup, or when the IP lookup or the timeout
		/// completes.
		/// </summary>
		private bool _isReadyForConsent;

		private string _mccCode = string.Empty;
		private string _countryByIp = string.Empty;
		private string _deviceRegion = string.Empty;

		private WWW _IPWWW;

		private PMSemafor _downloadingInProgress;

		private List<string> euCountries = new List<string>()
		{
			"AT", "BE", "BG", "HR", "CH", "CY", "CZ", "DK", "EE", "FI", "FR",
			"DE", "EL", "GR", "HU", "IE", "IS", "IT", "LI", "LV", "LT", "LU",
			"MT", "NL", "NO", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "UK",
			"GB", "GF", "GP", "MQ", "YT", "MF", "RE", "GI", "AX", "MC", "SM",
			"VA", "AD"
		};


		#region Custom Methods
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		static PMLocalizationManager Instance
		{
			get
			{
				if (instance == null)
				{
					// Generate new instance if don't exists
					GameObject newInstance = new GameObject("PMLocalizationManager", typeof(PMLocalizationManager));
					PMLocalizationManager newScript = (PMLocalizationManager)newInstance.GetComponent(typeof(PMLocalizationManager));
					newScript.Initialize();
					instance = newScript;

					DontDestroyOnLoad (newInstance);
				}

				return instance;
			}
		}

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		public void Initialize()
		{
			instance = this;
			_isTimeoutFired = false;
			_downloadingInProgress = new PMSemafor();

			// MCC and region are read before IsInEU runs below. The IP country is still empty at
			// that point, so this first result depends only on the MCC and is otherwise false.
			LoadLocalizationByMCC();
			LoadLocalizationByRegion();

			StartCoroutine(LoadLocalizationByIp());

			_isInEU = IsInEU();
		}

		private bool IsInEU()
		{
			// A present MCC decides on its own: listed codes give true and any other code except
			// 901 gives false. Only an empty MCC or 901 falls through to the IP country check.
			if (_mccCode != string.Empty)
			{
				switch (_mccCode)
				{
					case "232":
						return true;
					case "206":
						return true;
					case "284":
						return true;
					case "219":
						return true;
					case "228":
						return true;
					case "280":
						return true;
					case "230":
						return true;
					case "238":
						return true;
					case "248":
						return true;
					case "244":
						return true;
					case "208":
						return true;
					case "262":
						return true;
					case "202":
						return true;
					case "216":
						return true;
					case "272":
						return true;
					case "274":
						return true;
					case "222":
						return true;
					case "295":
						return true;
					case "247":
						return true;
					case "246":
						return true;
					case "270":
						return true;
					case "278":
						return true;
					case "204":
						return true;
					case "242":
						return true;
					case "260":
						return true;
					case "268":
						return true;
					case "231":
						return true;
					case "293":
						return true;
					case "214":
						return true;
					case "240":
						return true;
					case "234":
						return true;
					case "647":
						return true;
					case "308":
						return true;
					case "226":
						return true;
					case "266":
						return true;
					case "212":
						return true;
					case "292":
						return true;
					case "225":
						return true;
					case "213":
						return true;
					default:
					{
						if (_mccCode != "901")
						{
							return false;
						}
						else
						{
							break;
						}
					}
				}
			}

			// The region is used only when the lookup ended as Unknown. With an empty MCC: IP
			// "Unknown" and region "FR" gives true, while IP "US" gives false whatever the region
			// is.
			if (euCountries.Contains (_countryByIp))
			{
				return true;
			}
			else if ((_countryByIp == "Unknown") && euCountries.Contains(_deviceRegion))
			{
				return true;
			}
				
			return false;
		}

		private IEnumerator LoadLocalizationByIp()
		{
			_isTimeoutFired = false;
			float timeout = GetTimeout ();
			// A timeout of zero or less starts no timeout coroutine, so only the download itself
			// can finish localization.
			if (GetTimeout () > 0f) {
				StartCoroutine (IPLocalizationTimeout (timeout));
			}
			// Blocked before the request starts so the timeout coroutine can see that the download
			// is still running.
			_downloadingInProgress.Block ();
			_IPWWW = new WWW ("http://tracking.example/geo/me");
			yield return _IPWWW;

			_downloadingInProgress.Unblock ();

			// If the timeout has already fired, the response is dropped so the ready event is not
			// raised a second time.
			if (!_isTimeoutFired) {
				if (_IPWWW.isDone && string.IsNullOrEmpty (_IPWWW.error)) {
					try {
						// A parse, cast or null failure is caught, as are an HTTP error and a
						// missing key. Each of these gives "Unknown", which lets IsInEU fall back
						// to the device region.
						Dictionary<string, object> source = (Dictionary<string, object>)Json.Deserialize (_IPWWW.text);
						if (source.ContainsKey ("country")) {
							_countryByIp = source ["country"].ToString ();
							if (PMLogger.DEBUG) {
								PMLogger.Log ("ConsentManager :: GetTrackingLocalization :: " + _countryByIp);
							}
						} else {
							_countryByIp = "Unknown";
						}
					} catch (Exception) {
						_countryByIp = "Unknown";
					}
				} else {
					_countryByIp = "Unknown";
				}
				_isReadyForConsent = true;
				OnLocalizationDownloadFinished (_countryByIp);
			}
		}

		private void OnLocalizationDownloadFinished(string countryByIp)
		{
			if (PMLogger.DEBUG) {
				PMLogger.Log ("PMLocalizationManager localization from ip is ready");
			}
			// On timeout the device region arrives here in place of the IP country, so IsInEU
			// checks the region against euCountries.
			_countryByIp = countryByIp;
			_isInEU = IsInEU();
			_isReady = true;

			if (LocalizationManagerReadyEvent != null)
				LocalizationManagerReadyEvent ();
		}

		private IEnumerator IPLocalizationTimeout(float timeout)
		{
			var startTime = Time.realtimeSinceStartup;

			while ((Time.realtimeSinceStartup - startTime) < timeout) {
				yield return new WaitForEndOfFrame();
			}

			if (_downloadingInProgress.IsBlocked) {
				if (PMLogger.DEBUG) {
					PMLogger.Log ("PMLocalizationManager timeout fired: " + timeout);
				}
				_isTimeoutFired = true;
				_isReadyForConsent = true;
				OnLocalizationDownloadFinished (_deviceRegion);
			}
		}

		private float GetTimeout()
		{
			float timeout = 5f;

			float result;
			// PM_LOCALIZATION_TIMEOUT replaces the 5-second default when it parses as a float.
			// "2.5" gives 2.5, "abc" keeps 5, and "0" turns off the timeout.
			if (PluginManager.GetParameter ("PM_LOCALIZATION_TIMEOUT") != string.Empty && float.TryParse (PluginManager.GetParameter ("PM_LOCALIZATION_TIMEOUT"), out result)) {
				timeout = result;
			}

			return timeout;
		}

		private void LoadLocalizationByMCC()
		{
			_mccCode = PMNativeUtils.GetMCC ();
			if (_mccCode != string.Empty && _mccCode != "901") {
				_isReadyForConsent = true;
			}
		}

		private void LoadLocalizationByRegion()
		{
			_deviceRegion = PluginManager.GetDeviceLocalization ();
		}

		public static string MccCode
		{
			get { return Instance._mccCode; }
		}

		public static string CountryByIp
		{
			get { return Instance._countryByIp; }
		}

		public static string DeviceRegion
		{
			get { return Instance._deviceRegion; }
		}

		public static bool IsInEu
		{
			get { return Instance._isInEU; }
		}

		public static bool IsReady
		{
			get { return Instance._isReady; }
		}

		public static bool IsReadyForConsent
		{
			get { return Instance._isReadyForConsent; }
		}

		#endregion

	}
}
