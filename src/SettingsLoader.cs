/*
 * Downloads per-car physics settings text, caches it in static fields and applies it through
 * UnityCarSettingsProcessor. It applies the data to the scene's car and, when GameManager has one,
 * its trailer. The static entry points run on the instance set in Awake, so that object must have
 * woken before they are called. LoadCarWWW only fills the cache and reports through its callback;
 * applying the data takes a later LoadCar call.
 */
using ParkingGame.Gameplay;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SettingsLoader : MonoBehaviour 
{
	public static readonly string trailerAppendix = "_trailer";
	
	private static readonly string levelURL = "http://settings.example/AdManager/CarSettings/";
	
	private static string settingsData;
	
	private static string settingsDataTrailer;
	
	static SettingsLoader instance;

	/// <summary>
	/// Found with FindObjectOfType on first use and then cached statically.
	/// </summary>
	static Car car;
	
	static Car Car
	{
		get
		{
			if(car == null)
			{
				car = (Car)FindObjectOfType(typeof(Car));
			}
			
			return car;
		}
	}

	
	void Awake()
	{
		instance = this;
	}
	
	public string GetTrailerFileName(string name)
	{
		return name + trailerAppendix;
	}
	    
    
	public static void LoadCar(string name, bool forceSettingsReload)
	{
		// Applies the cached data only when a download has stored some and no reload is requested;
		// otherwise it does nothing.
		if(settingsData != null && !forceSettingsReload)
		{
			
			instance.LoadFromData();
		}
	}
	
	public static void LoadCar(string carData, string trailerData)
	{
		if (!string.IsNullOrEmpty(carData))
			instance.LoadFromData(carData, trailerData);	
	}

	void LoadFromData()
	{
		LoadFromData(settingsData, settingsDataTrailer);
	}

	void LoadFromData (string carData, string trailerData)
	{
		UnityCarSettingsProcessor unitySettingsProcessor = new UnityCarSettingsProcessor();
		
		CarDynamics carDynamics = Car.GetComponent<CarDynamics>();
		
		if(carDynamics != null)
		{
			unitySettingsProcessor.LoadSetting(carData, carDynamics);
		}
		
		if(GameManager.Instance.Trailer != null && trailerData != null)
		{
			CarDynamics trailer = GameManager.Instance.Trailer.GetComponent<CarDynamics>();
			unitySettingsProcessor.LoadSetting(trailerData, trailer);
		}
	}

	public static void LoadCarWWW(string name, System.Action<string> downloadCallback)
	{
		instance.StartCoroutine(LoadCarSettingsWWW(name, downloadCallback));
	}

	static IEnumerator LoadCarSettingsWWW(string carName, System.Action<string> downloadCallback)
	{
		Debug.Log("START REQUEST:" + SettingsLoader.levelURL + carName + ".txt");
		
		WWW dataRequest = new WWW(SettingsLoader.levelURL + carName + ".txt");
		
		yield return dataRequest;
		
	
		WWW trailerDataRequest = null;
		
		if(GameManager.Instance.Trailer != null)
		{
			// The trailer file name is the car name plus "_trailer", so "truck" requests
			// "truck_trailer.txt".
			trailerDataRequest = new WWW(SettingsLoader.levelURL + instance.GetTrailerFileName(carName) + ".txt");
			yield return trailerDataRequest;
		}
		
		if(string.IsNullOrEmpty(dataRequest.error))
		{
			settingsData = dataRequest.text;
			
			// If the trailer download fails, the previously cached trailer text is kept.
			if(GameManager.Instance.Trailer != null && string.IsNullOrEmpty(trailerDataRequest.error))
			{
				settingsDataTrailer = trailerDataRequest.text;
			}

            // Null means success. If the car request fails, nothing is cached and the callback
            // gets a message instead.
            downloadCallback(null);
		}
		else
		{
            downloadCallback("CAR SETTING\nNOT FOUND");
		}
	}
}
