/*
 * Abstract logging front end with one format-string method per level, plus an Error overload that
 * also carries an exception. GetLogger returns an Android logger for the given tag and class name
 * and null on every other platform, so callers must check the result.
 */
using System;
using UnityEngine;
using Renvarix.AppEngine.Internal;


namespace Renvarix.AppEngine
{
	public abstract class AELogger
	{
		public static AELogger GetLogger (string tag, string className)
		{
			if(Application.platform == RuntimePlatform.Android) {
				return new LoggerAndroid(tag, className);
			}
			return null;
		}

		public abstract void Verbose (string format, params object[] args);

		public abstract void Debug (string format, params object[] args);

		public abstract void Info (string format, params object[] args);

		public abstract void Warn (string format, params object[] args);

		public abstract void Error (string format, params object[] args);

		public abstract void Error (Exception ex, string format, params object[] args);

		public abstract string GetLoggerName ();

		public abstract string GetLoggingClass ();
	}
}
