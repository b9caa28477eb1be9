/*
 * Starts loading a level scene behind the loading menu. It skips the scene load when the game
 * scene is already open, is requested again, and both level settings map to the same non-empty
 * scenery. In that case the running game manager reloads the level in place and every open menu is
 * popped.
 */
using ParkingGame.GameConfiguration;
using Settings;

namespace ParkingGame.Levels
{
	public class LevelLoader
	{
		public LevelLoader ()
		{
		}
		
		public static void LoadLevel(string levelName)
		{
			MenuManager.Instance.CloseMenu("BackgroundMenu");
			
			MenuManager.Instance.OpenMenu("Loading");
			if (ParkingGame.Gameplay.GameManager.Instance != null 
				&& UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName) 
				&& levelName == UnitySceneManager.GameSceneName)
			{
				string prevSceneryName;
				ParkingGame.GameConfiguration.GameConfigDataManager.Instance.Config.TryGetSceneryName(GameSettings.Instance.levelSettings.GameMode, GameSettings.Instance.levelSettings.LevelName, out prevSceneryName);
				string currentSceneryName;
				ParkingGame.GameConfiguration.GameConfigDataManager.Instance.Config.TryGetSceneryName(GameSettings.Instance.loadedLevelSettings.GameMode, GameSettings.Instance.loadedLevelSettings.LevelName, out currentSceneryName);

				// A scenery lookup that yields null or empty never counts as a match, so it always
				// falls through to a full scene load.
				if (!string.IsNullOrEmpty(prevSceneryName) && prevSceneryName == currentSceneryName)
				{
					ParkingGame.Gameplay.GameManager.Instance.LoadLevel();
					
					while (MenuManager.Instance.CurrentMenu != null)
					{
						MenuManager.Instance.GoBack();
					}					
					return;	
				}
			}
			
			UnitySceneManager.LoadUnityScene(levelName);						
		}
				
	}
}
