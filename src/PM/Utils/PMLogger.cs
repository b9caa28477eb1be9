using System.Diagnostics;
using UnityEngine;

namespace PM.Utils {
	/// <summary>
	/// PM logger.
	/// </summary>
	public class PMLogger : MonoBehaviour {
		/// <summary>
		/// Every method here is gated by DEBUG; when it is false, nothing is written.
		/// </summary>
		public static bool DEBUG;
        public static PMLogLevel LogLevel = PMLogLevel.NORMAL;

		const string logInfoString     = "LOG INFO : ";
		const string logWarnString     = "LOG WARN : ";
		const string colonString       = " : ";

		#region Custom Methods

		/// <summary>
		/// Logs the specified message.
		/// </summary>
		/// <param name="message">Message.</param>
		public static void Log(string message)
		{
			// Overloads without a level log only while the configured LogLevel is NORMAL or below.
			if (DEBUG && LogLevel <= PMLogLevel.NORMAL)
				UnityEngine.Debug.Log (logInfoString + message);
		}

		/// <summary>
		/// Logs the specified message.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="logLevel">Log level.</param>
		public static void Log(string message, PMLogLevel logLevel)
		{
			// Logs when the message level is at or above the configured LogLevel, so raising
			// LogLevel hides lower-level messages.
			if (DEBUG && ((int)logLevel >= (int)LogLevel))
				UnityEngine.Debug.Log (logInfoString + message);
		}

		/// <summary>
		/// Logs the specified message.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="scriptObject">Script object.</param>
		public static void Log(string message, UnityEngine.Object scriptObject)
		{
			if (DEBUG && LogLevel <= PMLogLevel.NORMAL)
			{
				// A null object drops only the type prefix; the message is still logged.
				if (scriptObject != null)
				{
					UnityEngine.Debug.Log(logInfoString + scriptObject.GetType().ToString() + colonString + message);
				}
				else
				{
					UnityEngine.Debug.Log(logInfoString + message);
				}
			}
		}

		/// <summary>
		/// Logs the specified message.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="logLevel">Log level.</param>
		/// <param name="scriptObject">Script object.</param>
		public static void Log(string message, PMLogLevel logLevel, UnityEngine.Object scriptObject)
		{
			if (DEBUG && ((int)logLevel >= (int)LogLevel))
			{
				if (scriptObject != null)
				{
					UnityEngine.Debug.Log(logInfoString + scriptObject.GetType().ToString() + colonString + message);
				}
				else
				{
					UnityEngine.Debug.Log(logInfoString + message);
				}
			}
		}

		/// <summary>
		/// Logs the warning.
		/// </summary>
		/// <param name="message">Message.</param>
		public static void LogWarning(string message)
		{
			// Warnings ignore LogLevel and depend on DEBUG alone.
			if (DEBUG)
				UnityEngine.Debug.LogWarning (logWarnString + message);
		}

		/// <summary>
		/// Logs the warning.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="scriptObject">Script object.</param>
		public static void LogWarning(string message, UnityEngine.Object scriptObject)
		{
			if (DEBUG)
			{
				if (scriptObject != null)
				{
					UnityEngine.Debug.LogWarning(logWarnString + scriptObject.GetType().ToString() + colonString + message);
				}
				else
				{
					UnityEngine.Debug.LogWarning(logWarnString + message);
				}
			}
		}

		/// <summary>
		/// Logs the stack trace to the console.
		/// </summary>
		/// <param name="message">Message.</param>
		public static void LogStackTrace(string message)
		{
			if (!DEBUG)
				return;
			
			UnityEngine.Debug.Log("-----------START STACK TRACE :: " + message + "--------------");
			// Captured here, so the trace includes this method's own frame above the caller's.
			StackTrace trace = new StackTrace();
			UnityEngine.Debug.Log("stack trace to string=" + trace.ToString());
			UnityEngine.Debug.Log("-----------END STACK TRACE-------------------------------------------");
		}

		#endregion
	}
}
