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

    internal class ResultBase : IResult
    {
        public bool Cancelled { get; private set; }
        public string Error { get; private set; }
        public string RawResult { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }

        // There is no Facebook service here: a result is either cancelled or an error.
        public ResultBase(bool cancelled, string error)
        {
            Cancelled = cancelled;
            Error = error;
            ResultDictionary = new Dictionary<string, object>();
            if (cancelled)
            {
                ResultDictionary["cancelled"] = true;
                RawResult = "{\"cancelled\":true}";
            }
            else
            {
                ResultDictionary["error"] = error;
                RawResult = "{\"error\":\"" + error + "\"}";
            }
        }
    }

    internal class LoginResult : ResultBase, ILoginResult
    {
        public LoginResult(bool cancelled, string error) : base(cancelled, error)
        {
        }
    }

    internal class GraphResult : ResultBase, IGraphResult
    {
        public GraphResult(bool cancelled, string error) : base(cancelled, error)
        {
        }
    }

    internal class AppRequestResult : ResultBase, IAppRequestResult
    {
        public AppRequestResult(bool cancelled, string error) : base(cancelled, error)
        {
        }
    }

    public sealed class FB
    {
        private const string NotLoggedInError = "not logged in (no Facebook service here)";

        private FB()
        {
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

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
                callback(new LoginResult(true, null));
        }

        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Debug.Log("[Facebook] API " + method + " " + query + ": " + NotLoggedInError);
            if (callback != null)
                callback(new GraphResult(false, NotLoggedInError));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Debug.Log("[Facebook] AppRequest: " + NotLoggedInError);
            if (callback != null)
                callback(new AppRequestResult(false, NotLoggedInError));
        }
    }
}
