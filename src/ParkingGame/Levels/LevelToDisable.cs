/*
 * Serializable pair naming one level of one game mode; the parameterless form defaults to
 * GameMode.Template and level 0.
 */
using System;

namespace ParkingGame.Levels
{
	[Serializable]
	public class LevelToDisable
	{	
	    public GameMode Mode;
	    public int Level;
		
		public LevelToDisable ()
		{
			this.Mode = GameMode.Template;
			this.Level = 0;
		}
		
		public LevelToDisable (GameMode mode, int level)
		{
			this.Mode = mode;
			this.Level = level;
		}
	}
}
