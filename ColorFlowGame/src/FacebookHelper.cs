/*
 * Wraps the Facebook Unity SDK behind a lazily created shared instance. Initialize starts the SDK,
 * and its completion callback sets Initialized and fires initFinishedAction; login, sharing and
 * the friends query check Initialized before doing anything. Login either reports success at once
 * for an existing session or runs a read-permission login, whose handler records the player's id
 * and connection flag on PlayerMeta and then fetches profile fields in the background. ShareApp
 * opens a feed dialog (logging in first on Android when there is no session) and reports a bool.
 * GetFriendsList confirms the user_friends permission through /me/permissions before parsing
 * /me/friends into FacebookUser objects.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class FacebookHelper
{
    private static FacebookHelper mInstance = null;
    private static FacebookDelegate<IGraphResult> shareCompletedAction;

    public FacebookHelper()
    {}

    /// <summary>
    /// Creates the instance on first access and returns that same object afterwards.
    /// </summary>
    public static FacebookHelper Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new FacebookHelper();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Stays false until the SDK calls initComplete.
    /// </summary>
    public bool Initialized { get; protected set; }

    /// <summary>
    /// True from the moment loginUser starts the SDK login until processLoginResult receives its
    /// result.
    /// </summary>
    public bool IsLogginIn { get; protected set; }

    /// <summary>
    /// Invoked by initComplete only if it is set before the SDK finishes initializing; assigning it
    /// later has no effect.
    /// </summary>
    public Action initFinishedAction { get; set; }

    /// <summary>
    /// Initialization is asynchronous, so Initialized is still false when this returns. Exceptions
    /// thrown synchronously by FB.Init are logged and swallowed.
    /// </summary>
    public void Initialize()
    {
        Debug.Log("FB -> Initializing facebook");
        try
        {
            FB.Init(initComplete, onHideUnity, null);
        }
        catch (Exception e)
        {
            Debug.Log("FB -> failed to initialize: " + e);
        }
    }

    /// <summary>
    /// Clears the accepted-connection flag along with the SDK session, so later logic that reads
    /// PlayerMeta sees the player as disconnected.
    /// </summary>
    public void LogoutUser()
    {
        FB.LogOut();
        ColorFlowGame.Model.PlayerMeta.Instance.AcceptedFacebookConnection = false;
    }

    public void Login(Action loginCompleteWithSuccessAction)
    {
        Login(loginCompleteWithSuccessAction, null);
    }

    /// <summary>
    /// If the SDK is not initialized, this returns without calling either callback. If a session
    /// already exists, no SDK request is made and success runs synchronously. Only a new login can
    /// reach loginFailedAction.
    /// </summary>
    public void Login(Action loginCompleteWithSuccessAction, Action loginFailedAction)
    {
        Debug.Log("FB -> Calling login");
        if (!Initialized)
        {
            Debug.Log("FB -> not initialized");
            return;
        }
        if (!FB.IsLoggedIn)
        {
            loginUser(loginCompleteWithSuccessAction, loginFailedAction);
        }
        else
        {
            ColorFlowGame.Model.PlayerMeta.Instance.AcceptedFacebookConnection = true;
            loginCompleteWithSuccessAction.Invoke();
        }
    }

    public void ShareAppForHints(Action<bool> shareCompletedAction)
    {
        Debug.Log("FB -> We will share the app: ");
        ShareApp(shareCompletedAction);
    }

    /// <summary>
    /// On Android without a session, the feed post is chained after a successful login. If that
    /// login fails, shareCompletedAction is never called, because Login is given no failure
    /// callback here. On other platforms the dialog opens whether or not a session exists.
    /// </summary>
    public void ShareApp(Action<bool> shareCompletedAction)
    {
        Debug.Log("FB -> Calling ShareApp");
        if (!Initialized)
        {
            Debug.Log("FB -> not initialized");
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            if (!FB.IsLoggedIn)
            {
                Login(()=>{
                    addPostToFeed(shareCompletedAction);
                });
            }
            else
            {
                addPostToFeed(shareCompletedAction);
            }
        }
        else
        {
            addPostToFeed(shareCompletedAction);
        }
    }

    /// <summary>
    /// Unlike Login, every early exit here reports through getFriendsFailedAction, so callers
    /// always get a callback unless parsing throws.
    /// </summary>
    public void GetFriendsList(Action<List<FacebookUser>> getFriendsCompleteWithSuccessAction, Action getFriendsFailedAction)
    {
        Debug.Log("FB -> Calling GetFriends");
        if (!Initialized)
        {
            Debug.Log("FB -> not initialized");
            getFriendsFailedAction.Invoke();
            return;
        }
        if (!FB.IsLoggedIn)
        {
            Debug.Log("FB -> Friends not logged in");
            getFriendsFailedAction.Invoke();
            return;
        }
        // The friends request is sent only after /me/permissions reports user_friends as granted.
        // A missing or declined permission, or an error reading permissions, goes to the failure
        // callback.
        checkIfHasPermission(
            "user_friends",
            () => {
                FB.API(
                    "/me/friends",
                    HttpMethod.GET,
                    responseFriends => {
                        Debug.Log("FB -> Get Friends Text: " + responseFriends.RawResult);
                        if (responseFriends.Error != null && !responseFriends.Error.Equals(string.Empty))
                        {
                            Debug.Log("FB -> Get Friends Error: " + responseFriends.Error);
                            getFriendsFailedAction.Invoke();
                            return;
                        }

                        // Each element of "data" is expected to be a dictionary holding string
                        // "id" and "name" entries; the casts throw if that shape differs.
                        var dict = Json.Deserialize(responseFriends.RawResult) as Dictionary<string, object>;
                        var list = (List<object>)dict["data"];
                        var result = new List<FacebookUser>();
                        if (list == null)
                        {
                            getFriendsFailedAction.Invoke();
                            return;
                        }

                        foreach (Dictionary<string, object> friend in list)
                        {
                            var idF = (string)friend["id"];
                            var nameF = (string)friend["name"];
                            var data = new FacebookUser(idF, nameF);
                            result.Add(data);
                            Debug.Log("FB -> Friend name: " + nameF);
                            Debug.Log("FB -> Friend id: " + idF);
                        }
                        getFriendsCompleteWithSuccessAction.Invoke(result);
                    });
            },
            () => {
                getFriendsFailedAction.Invoke();
            }
        );
    }

    /// <summary>
    /// The permissions list holds one string with the three names separated by commas, not three
    /// separate entries.
    /// </summary>
    private void loginUser(Action loginCompleteWithSuccessAction, Action loginFailedAction)
    {
        IsLogginIn = true;
        var perms = new List<string> { "user_friends,public_profile,email" };
        FB.LogInWithReadPermissions(perms, rez => {
            processLoginResult(rez, loginCompleteWithSuccessAction, loginFailedAction);
        });
    }

    /// <summary>
    /// Success needs both an empty or null error and an active SDK session. For example, a login
    /// with no error but no session takes the fail branch. The success callback runs right after
    /// getUserInfo sends its request, so the profile fields may not be on PlayerMeta yet when
    /// success runs.
    /// </summary>
    private void processLoginResult(ILoginResult rez, Action success, Action fail)
    {
        IsLogginIn = false;
        Debug.Log("FB -> Login completed: " + rez.RawResult);
        Debug.Log("FB -> Login Error: " + rez.Error);
        Debug.Log("FB -> Login IsLoggedIn: " + FB.IsLoggedIn);
        if (rez.Error == null || rez.Error.Equals(string.Empty))
        {
            var dict = Json.Deserialize(rez.RawResult) as Dictionary<string, object>;
            if (!FB.IsLoggedIn)
            {
                if (fail != null)
                {
                    fail.Invoke();
                }
                return;
            }
            object uId;
            // FacebookId is updated only when the raw result contains user_id; otherwise the
            // previously stored value is kept.
            if (dict.TryGetValue("user_id", out uId))
            {
                Debug.Log("FB -> User Id: " + (string)uId);
                ColorFlowGame.Model.PlayerMeta.Instance.FacebookId = (string)uId;
            }
            ColorFlowGame.Model.PlayerMeta.Instance.AcceptedFacebookConnection = true;
            getUserInfo();
            if (success != null)
            {
                success.Invoke();
            }
        }
        else if (fail != null)
        {
            fail.Invoke();
        }
    }

    /// <summary>
    /// Copies the email, a combined name and the gender from the "me" response onto PlayerMeta and
    /// the analytics wrapper. API errors and parsing exceptions are only logged.
    /// </summary>
    private void getUserInfo()
    {
        FB.API(
            "me",
            HttpMethod.GET,
            response => {
                Debug.Log("FB -> Me Text: " + response.RawResult);
                Debug.Log("FB -> Me Error: " + response.Error);
                if (response.Error != null && !response.Error.Equals(string.Empty))
                {
                    Debug.Log("FB -> Get profile error: " + response.Error);
                    return;
                }
                try
                {
                    var dict = Json.Deserialize(response.RawResult) as Dictionary<string, object>;
                    object emailO;
                    if (dict.TryGetValue("email", out emailO))
                    {
                        ColorFlowGame.Model.PlayerMeta.Instance.Email = (string)emailO;
                        Debug.Log("FB -> EMAIL: " + ColorFlowGame.Model.PlayerMeta.Instance.Email);
                    }

                    object first;
                    string firstName = string.Empty;
                    if (dict.TryGetValue("first_name", out first))
                    {
                        firstName = (string)first;
                    }
                    object last;
                    string lastName = string.Empty;
                    if (dict.TryGetValue("last_name", out last))
                    {
                        lastName = (string)last;
                    }
                    // Missing name parts become empty strings, so a response with only first_name
                    // stores that name followed by a trailing space, and a response with neither
                    // stores a single space.
                    ColorFlowGame.Model.PlayerMeta.Instance.Name = firstName + " " + lastName;

                    object genderO;
                    // Only the exact values "male" (true) and "female" (false) are forwarded. Any
                    // other value, or a missing key, leaves the gender unset.
                    if (dict.TryGetValue("gender", out genderO))
                    {
                        var gender = (string)genderO;
                        if (gender.Equals("male"))
                        {
                            FlurryWrapper.setGender(true);
                        }
                        else if (gender.Equals("female"))
                        {
                            FlurryWrapper.setGender(false);
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("FB -> Get profile exception: " + e.Message);
                    return;
                }
            }
        );
    }

    /// <summary>
    /// The request is posted through UniRx's MainThreadDispatcher, so the SDK call runs on Unity's
    /// main thread even if the caller is on another thread. For each response, one of the two
    /// callbacks is invoked, once.
    /// </summary>
    private void checkIfHasPermission(string permission, Action permissionGranted, Action permissionDoesNotExist)
    {
        Debug.Log("FB -> Checking if has permissions");
        UniRx.MainThreadDispatcher.Post(()=>{
            FB.API(
                "/me/permissions",
                HttpMethod.GET,
                response => {
                    Debug.Log("FB -> Permissions Text: " + response.RawResult);
                    Debug.Log("FB -> Permissions Error: " + response.Error);
                    if (response.Error != null && !response.Error.Equals(string.Empty))
                    {
                        permissionDoesNotExist.Invoke();
                        return;
                    }

                    var dict = Json.Deserialize(response.RawResult) as Dictionary<string, object>;
                    var list = (List<object>)dict["data"];
                    if (list == null)
                    {
                        permissionDoesNotExist.Invoke();
                        return;
                    }

                    var found = false;
                    // Stops at the first entry whose name matches and whose status is "granted". A
                    // matching entry with any other status, such as "declined", does not count,
                    // and the scan continues.
                    foreach (Dictionary<string, object> friend in list)
                    {
                        var permissionName = friend["permission"];
                        var permissionStatus = friend["status"];
                        Debug.Log("FB -> Permissions name: " + permissionName);
                        Debug.Log("FB -> Permissions status: " + permissionStatus);
                        if (permissionName.Equals(permission) &&
                            permissionStatus.Equals("granted"))
                        {
                            found = true;
                            permissionGranted.Invoke();
                            Debug.Log("FB -> Permission found and granted");
                            break;
                        }
                    }
                    if (!found)
                    {
                        permissionDoesNotExist.Invoke();
                    }
                });
        });
    }

    private void initComplete()
    {
        Initialized = true;
        if (!ReferenceEquals(null, initFinishedAction))
        {
            initFinishedAction.Invoke();
        }
        Debug.Log("FB -> FB initialize completed");
    }

    /// <summary>
    /// The SDK reports whether the game is visible. Setting the time scale to zero freezes
    /// time-scaled gameplay while SDK UI covers the game, and setting it back to one resumes it.
    /// </summary>
    private void onHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// The caption and image depend on the platform. Android gets the store picture URI, and other
    /// platforms pass null.
    /// </summary>
    private void addPostToFeed(Action<bool> shareCompletedAction)
    {
        Debug.Log("FB -> Start feed");
        FB.FeedShare(
            string.Empty,
            getStoreLink(),
            Application.platform != RuntimePlatform.Android ?
                "Download Watercolors from the App Store!" :
                "Download Watercolors from the Play Store!",
            string.Empty,
            "Join the artsy club of Watercolors mind masters right now!",
            Application.platform != RuntimePlatform.Android ?
                null :
                new Uri("https://lh4.ggpht.com/A-W2ffAFPmzHCDSoH4qKcJ2-5J8S1-_sWpJx_3PC4z9kuK_EfDzu1_SOkP_gdtOX6Q4=w300-rw"),
            string.Empty,
            rez => {
                // Reports true only when the error is empty and a post id came back. For example,
                // a dialog closed without posting and without an error gives false.
                var postWasCompleted = (!string.IsNullOrEmpty(rez.PostId));
                shareCompletedAction.Invoke((string.IsNullOrEmpty(rez.Error)) ? postWasCompleted : false);
            }
        );
    }

    /// <summary>
    /// Returns null on any platform other than iPhone, Windows Phone 8 and Android, so the feed
    /// link is empty there.
    /// </summary>
    private Uri getStoreLink()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return new Uri("https://itunes.apple.com/us/app/watercolors/id000000000?l=ro&ls=1&mt=8");
        }
        else if (Application.platform == RuntimePlatform.WP8Player)
        {
            return new Uri("http://www.windowsphone.com/s?appid=00000000-0000-0000-0000-000000000000");
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            return new Uri("https://play.google.com/store/apps/details?id=com.drarirex.watercolors");
        }
        else
        {
            return null;
        }
    }
}
