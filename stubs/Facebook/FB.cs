// Stand-in for the Facebook SDK for Unity (Facebook.Unity), a sign-in service. Behind FB.API sits a
// small in-memory graph: posted scores, the app's score list and blank profile pictures.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public delegate void InitDelegate();

    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
    }

    class Result : IGraphResult, ILoginResult, IShareResult, IAppRequestResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RawResult => ResultDictionary == null ? null : JsonSerializer.Serialize(ResultDictionary);
        /// <summary>
        /// Always false here, whereas the SDK reports true when the user closes a login or share
        /// dialog without finishing it.
        /// </summary>
        public bool Cancelled => false;
        public Texture2D Texture { get; set; }
        public string PostId { get; set; }
        public string RequestID { get; set; }

        public static Result Failed(string error) => new Result { Error = error };
    }

    public static class FB
    {
        // The player who signs in next: a stand-in setting the host may change between sign-ins.
        public static string StandInUserId = "1001";
        public static string StandInUserName = "Player";

        static string userId, userName;
        static int sent;
        static readonly Dictionary<string, (string name, int score)> scores = new Dictionary<string, (string, int)>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => userId != null;

        internal static void ResetStandIn()
        {
            IsInitialized = false;
            userId = null;
            scores.Clear();
            StandInUserId = "1001";
            StandInUserName = "Player";
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            // The SDK reads the app id configured for the project; this stub reads nothing and
            // runs the callback at once.
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (!IsInitialized)
            {
                callback?.Invoke(Result.Failed("FB.Init has not been called"));
                return;
            }
            userId = StandInUserId;
            userName = StandInUserName;
            callback?.Invoke(new Result { ResultDictionary = new Dictionary<string, object> { { "user_id", userId } } });
        }

        public static void LogOut() => userId = null;

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            string path = query.TrimStart('/').Split('?')[0];
            Result result;
            if (!IsLoggedIn)
                result = Result.Failed("No user is signed in");
            else if (path == "me/scores" && method == HttpMethod.POST && int.TryParse(formData?["score"], out int score))
            {
                scores[userId] = (userName, score);
                result = new Result { ResultDictionary = new Dictionary<string, object> { { "success", true } } };
            }
            else if (path == "app/scores" && method == HttpMethod.GET)
            {
                List<object> data = new List<object>();
                foreach (KeyValuePair<string, (string name, int score)> entry in scores)
                    data.Add(new Dictionary<string, object> {
                        { "score", entry.Value.score },
                        { "user", new Dictionary<string, object> { { "id", entry.Key }, { "name", entry.Value.name } } } });
                data.Sort((a, b) => (int)((Dictionary<string, object>)b)["score"] - (int)((Dictionary<string, object>)a)["score"]);
                result = new Result { ResultDictionary = new Dictionary<string, object> { { "data", data } } };
            }
            else if (path.EndsWith("/picture") && method == HttpMethod.GET)
                result = new Result { Texture = new Texture2D(128, 128), ResultDictionary = new Dictionary<string, object>() };
            else
                result = Result.Failed("Unknown path " + query);
            callback?.Invoke(result);
        }

        // A link the share dialog can't open (not http or https) is refused.
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null) =>
            callback?.Invoke(!IsLoggedIn ? Result.Failed("No user is signed in")
                : contentURL != null && contentURL.Scheme != Uri.UriSchemeHttp && contentURL.Scheme != Uri.UriSchemeHttps ? Result.Failed("Invalid link " + contentURL)
                : new Result { PostId = userId + "_" + ++sent });

        /// <summary>
        /// No request dialog opens here, and the recipient, filter and limit arguments are ignored;
        /// the request id comes from a counter that sharing also advances.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) =>
            callback?.Invoke(IsLoggedIn ? new Result { RequestID = "request_" + ++sent } : Result.Failed("No user is signed in"));
    }
}
