/*
 * A flag that Block sets and Unblock clears; IsBlocked reports it.
 */
namespace PM.Utils
{
	public class PMSemafor
	{
		public bool IsBlocked { get; private set; }

		public void Block()
		{
			IsBlocked = true;
		}

		public void Unblock()
		{
			IsBlocked = false;
		}
	}
}
