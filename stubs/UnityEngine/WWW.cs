// Stand-in for UnityEngine.WWW and WWWForm (Unity engine): URL escaping, and the form fields an upload sends.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWW
    {
        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }
}
