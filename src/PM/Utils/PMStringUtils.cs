using UnityEngine;
using System;
namespace PM.Utils
{
    /// <summary>
    /// PM string utils.
    /// </summary>
public static class PMStringUtils
{        
        /// <summary>
        /// Only space, newline and tab count. Carriage return and other Unicode whitespace are
        /// kept.
        /// </summary>
        static char[] whiteSpaces = new char[] { ' ', '\n', '\t'};

        /// <summary>
        /// Determines whether the string contains whitespace.
        /// </summary>
        /// <returns><c>true</c> if the string contains whitespace otherwise, <c>false</c>.</returns>
        /// <param name="s">S.</param>
        public static bool HasWhitespaces(string s)
        {            
            // A null s throws.
            return (s.IndexOfAny(whiteSpaces) >= 0);
        }

        /// <summary>
        /// Removes the whitespaces.
        /// </summary>
        /// <returns>The whitespaces.</returns>
        /// <param name="text">Text.</param>
        public static string RemoveWhitespaces(string text)
        {
            string joinText = string.Empty;   
            // Splitting with RemoveEmptyEntries and concatenating drops every listed character;
            // for example " a b\tc " gives "abc".
            string[] parts = text.Split(whiteSpaces, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++) 
            {
                joinText += parts[i];
            }
            
             return joinText;
        } 

        /// <summary>
        /// Trims the string.
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="text">Text.</param>
        /// <param name="trimCharsBeginning">Trim chars beginning.</param>
        /// <param name="trimCharsEnd">Trim chars end.</param>
        public static string TrimString(string text, string trimCharsBeginning, string trimCharsEnd)
        {
            // Null or empty text returns null, not empty. The trim arguments are character sets,
            // not prefixes: "ab" strips any run of a and b.
            if (!string.IsNullOrEmpty(text))
            {
                var charsBegin = trimCharsBeginning.ToCharArray();
       			string trimResultBegin = text.TrimStart(charsBegin);
       			var charsEnd = trimCharsEnd.ToCharArray();
       			string trimResult = trimResultBegin.TrimEnd(charsEnd);

                return trimResult;
            }
            else
            {
                return null;
            }
        }           

    /// <summary>
    /// Changes the link prefixes.
    /// </summary>
    /// <returns>The link prefixes.</returns>
    /// <param name="msg">Message.</param>
    public static string ChangeLinkPrefixes(string msg) {               
                if (msg.Contains ("http")) {
                    msg = msg.Replace ("http", "htpt");
                }
                if (msg.Contains ("ftp")) {
                    msg = msg.Replace ("ftp", "fpt");
                }
                if (msg.Contains ("www")) {
                    msg = msg.Replace ("www", "wuwu");
                }		
		return msg;
    }
}
}
