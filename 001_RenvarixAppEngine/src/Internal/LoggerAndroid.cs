/*
 * Implements AELogger by forwarding each call to a Java logger fetched from the native Logger
 * class for the given tag and class name. Each message is built in C# with string.Format and sent
 * as one string, so a bad format string throws here before anything reaches Java.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;


namespace Renvarix.AppEngine.Internal
{
	public class LoggerAndroid : AELogger
	{
		private AndroidJavaObject loggerApi;

		public LoggerAndroid (string tag, string className)
		{
			AndroidJavaClass loggerSingleton = new AndroidJavaClass("com.renvarix.appengine.log.Logger");
			loggerApi = loggerSingleton.CallStatic<AndroidJavaObject>("getLogger", tag, className);
		}
		
		public override void Verbose(string format, params object[] args)
		{
			loggerApi.Call("verbose", string.Format(format, args));
		}
		
		public override void Debug(string format, params object[] args)
		{
			loggerApi.Call("debug", string.Format(format, args));
		}
		
		public override void Info(string format, params object[] args)
		{
			loggerApi.Call("info", string.Format(format, args));
		}
		
		public override void Warn(string format, params object[] args)
		{
			loggerApi.Call("warn", string.Format(format, args));
		}
		
		public override void Error(string format, params object[] args)
		{
			loggerApi.Call("error", string.Format(format, args));
		}
		
		/// <summary>
		/// Writes three separate error entries: the formatted message, the exception message, then
		/// its stack trace.
		/// </summary>
		public override void Error(Exception ex, string format, params object[] args)
		{
			loggerApi.Call("error", string.Format(format, args));
			loggerApi.Call("error", ex.Message);
			loggerApi.Call("error", ex.StackTrace);
		}
		
		/// <summary>
		/// Both names are read back from the Java logger rather than from the values given to the
		/// constructor.
		/// </summary>
		public override string GetLoggerName()
		{
			return loggerApi.Call<string>("getLoggerName");
		}
		
		public override string GetLoggingClass()
		{
			return loggerApi.Call<string>("getLoggingClass");
		}
	}
}
