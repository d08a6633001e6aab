/*
 * Turns a Graph API scores response into plain FBUser records. Both overloads read the list under
 * "data", take id and name from each entry's "user" object and score from the entry itself, and
 * keep every value as a string. The overload with a callback also requests each user's picture and
 * routes those replies to that callback. For example, data
 * [{"score":42,"user":{"id":"7","name":"A"}}] yields one user with Id "7", Name "A" and Score
 * "42".
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

public class FBUser
{
    public string Id { get; private set; }
    public string Name { get; private set; }
    public string Score { get; private set; }
    public static IList<FBUser> CreateFromRawResult(IResult result,FacebookDelegate<IGraphResult> callback)
    {
        IList<FBUser> users = new List<FBUser>();
        IDictionary<string, object> resultDictionary = result.ResultDictionary;
        // A missing key or a differently shaped response throws instead of skipping the entry, so
        // one bad entry fails the whole parse.
        foreach (object entry in (List<object>)resultDictionary["data"])
        {
            FBUser user = new FBUser();
            Dictionary<string, object> entryData = entry as Dictionary<string, object>;
            Dictionary<string, object> userData = entryData["user"] as Dictionary<string, object>;
            user.Id = userData["id"].ToString();
            user.Name = userData["name"].ToString();
            user.Score = entryData["score"].ToString();
            // The picture requests are only started here; the list is returned before their
            // replies reach callback.
            FB.API("/" + user.Id + "/picture?type=normal", HttpMethod.GET, callback, null);
            users.Add(user);
        }
        return users;
    }
    /// <summary>
    /// Same parsing as the overload above, without any picture requests.
    /// </summary>
    public static IList<FBUser> CreateFromRawResult(IResult result)
    {
        IList<FBUser> users = new List<FBUser>();
        IDictionary<string, object> resultDictionary = result.ResultDictionary;
        foreach (object entry in (List<object>)resultDictionary["data"])
        {
            FBUser user = new FBUser();
            Dictionary<string, object> entryData = entry as Dictionary<string, object>;
            Dictionary<string, object> userData = entryData["user"] as Dictionary<string, object>;
            user.Id = userData["id"].ToString();
            user.Name = userData["name"].ToString();
            user.Score = entryData["score"].ToString();
            users.Add(user);
        }
        return users;
    }
}
