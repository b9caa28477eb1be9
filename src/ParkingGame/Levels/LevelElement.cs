namespace ParkingGame.Levels
{
	/// <summary>
	/// An element placed in a level. It registers in LevelElementManager's element list, not in
	/// the scenery list.
	/// </summary>
	public class LevelElement : NestedLevelElement
	{
		protected override void Awake()
		{
			LevelElementManager.Instance.RegisterClient(this);
		}

		protected override void OnDestroy()
		{
			LevelElementManager.Instance.RemoveClient(this);
		}
	}
}
