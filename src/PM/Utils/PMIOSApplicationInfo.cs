using System.Security.Cryptography;
using System.Text;

namespace PM.Utils
{
	public static class PMIOSApplicationInfo
	{
		/// <summary>
		/// The lower-case hex MD5 of the text's UTF-8 bytes.
		/// </summary>
		public static string CreateMD5(string input)
		{
			using (MD5 md5 = MD5.Create())
			{
				var builder = new StringBuilder();
				foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
				{
					builder.Append(b.ToString("x2"));
				}
				return builder.ToString();
			}
		}
	}
}
