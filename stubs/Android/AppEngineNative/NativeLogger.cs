// Stand-in for com.renvarix.appengine.log.Logger (the phone's native app-engine library): prints tagged lines like logcat.
using System;

namespace AndroidStandIns
{
    public class NativeLogger
    {
        private readonly string tag;
        private readonly string className;

        public NativeLogger(string tag, string className)
        {
            this.tag = tag;
            this.className = className;
        }

        public static NativeLogger getLogger(string tag, string className)
        {
            return new NativeLogger(tag, className);
        }

        public void verbose(string message)
        {
            Print("V", message);
        }

        public void debug(string message)
        {
            Print("D", message);
        }

        public void info(string message)
        {
            Print("I", message);
        }

        public void warn(string message)
        {
            Print("W", message);
        }

        public void error(string message)
        {
            Print("E", message);
        }

        public string getLoggerName()
        {
            return tag;
        }

        public string getLoggingClass()
        {
            return className;
        }

        private void Print(string level, string message)
        {
            Console.Out.WriteLine("[" + level + "/" + tag + "] " + className + ": " + message);
        }
    }
}
