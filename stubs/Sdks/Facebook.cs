// Stand-in for the Facebook SDK for Unity (Facebook.Unity): initialises at once, stays logged out, a login ends cancelled.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        bool Cancelled { get; }
        string Error { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    // There is no Facebook service here: a result is either cancelled or an error, with nothing in it.
    internal class Result : ILoginResult, IGraphResult, IAppRequestResult
    {
        public Result(bool cancelled, string error)
        {
            Cancelled = cancelled;
            Error = error;
        }

        public bool Cancelled { get; private set; }
        public string Error { get; private set; }
        public string RawResult { get; } = "";
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
    }

    public sealed class FB
    {
        private const string NotLoggedIn = "not logged in";

        private FB()
        {
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        /// <summary>
        /// onHideUnity and authResponse are ignored here. The SDK calls onHideUnity when its own
        /// screens cover or uncover the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Debug.Log("[Facebook] login with read permissions: cancelled");
            if (callback != null)
                callback(new Result(true, null));
        }

        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback != null)
                callback(new Result(false, NotLoggedIn));
        }

        /// <summary>
        /// No request dialog opens and nothing is sent. The callback gets the not-logged-in error
        /// at once, where the SDK shows the dialog and reports what the user chose.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            if (callback != null)
                callback(new Result(false, NotLoggedIn));
        }
    }
}
