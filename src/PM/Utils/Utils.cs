using System.Collections.Generic;
using System.Text;

namespace PM.Utils
{
	/// <summary>
	/// General list helpers.
	/// </summary>
	public static class Utils
	{
		/// <summary>
		/// Joins the list items into one string.
		/// </summary>
		/// <returns>The delimited string.</returns>
		/// <param name="list">List.</param>
		/// <param name="delimiter">Delimiter.</param>
		public static string ListToDelimitedString<T>(this List<T> list, char delimiter = ',')
		{
			// Appends each item's ToString, with no delimiter after the last one. An empty list
			// gives an empty string.
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < list.Count; i++)
			{
				builder.Append(list[i]);
				if (i != list.Count - 1)
				{
					builder.Append(delimiter);
				}
			}
			return builder.ToString();
		}
	}
}
