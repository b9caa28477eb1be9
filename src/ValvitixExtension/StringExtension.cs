/*
 * Splits a string on one character and drops empty pieces: "a,,b" gives "a" and "b".
 */
using System;

namespace ValvitixExtension
{
	public static class StringExtension
	{
		public static string[] SplitWithoutEmpty(this string text, char separator)
		{
			return text.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
