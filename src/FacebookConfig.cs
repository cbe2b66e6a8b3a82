using UnityEngine;
using System.Collections;

/// <summary>
/// Configuration class for setting different parameters to pass to Facebook.
/// Set appId to your Facebook Application's API ID.
/// Be sure to check your Application's security settings on Facebook and 
/// set certain security functions to on or off.  Use the Unity3d Editor to
/// change the permissions you request for your application.  List of permissions can
/// be found here: http://developers.facebook.com/docs/authentication/permissions/
/// </summary>
public static class FacebookConfig
{
	// Application ID
	public static readonly string appId	= "YOUR_FACEBOOK_APP_ID";
	
	// Available Permissions (Partial)
	// See http://developers.facebook.com/docs/authentication/permissions/ for full list
	// 
	// "read_stream" : read walls
	// "publish_stream" : write walls
	// "email" : get email
	public static readonly string[] permissions	= new string[] { "publish_stream" };
	

    // When a post is sent, the user will see this "LIKE" link
	public static readonly string linkUrl = "http://apps.publisher.example/game/us/";

	public static readonly bool allowLoginInEditor = true; 

    // data for fake-login.
    public static readonly string testUserId = "100000000000001";
    /// <summary>
    /// Braces are doubled for string.Format. The result is a one-element array, the shape
    /// OnUserData reads with results[0].
    /// </summary>
    public static string testUserData { get {return string.Format
    (
			"[{{\"uid\":\"{0}\", \"name\":\"Test User\", \"first_name\":\"Editor\", \"pic_square\":\"http://profile.ak.fbcdn.net/hprofile-ak-snc4/000000_100000000000001_000000000_q.jpg\"}}]"
			, testUserId
	);}}

    #region Post Prefabs

    /// <summary>
    /// Every post starts with these keys. GetScorePost overwrites name, description and picture.
    /// </summary>
    static System.Collections.Hashtable GetBasePost(Translator t)
    {
        System.Collections.Hashtable basePost = new System.Collections.Hashtable();
        basePost.Add("message", string.Empty);
        basePost.Add("name", string.Empty);
        basePost.Add("description", string.Empty);
	    basePost.Add("picture", string.Format ("{0}resources/img/post_thumb.png", Support.absoluteAddress));
	    basePost.Add("caption", " ");
	    basePost.Add("link", linkUrl);
	    // The actions value is a single-quoted array string holding one entry that links back to
	    // linkUrl.
	    basePost.Add("actions", string.Format("[{{'name': '{0}', 'link': '{1}'}}]", t.Translate("fb_post_extra"), linkUrl));

        return basePost;
    }

    public static System.Collections.Hashtable GetScorePost(Translator translator, int score, int levelId)
    {
        // "#,#0" groups thousands and always keeps one digit: 1234567 gives "1,234,567" (separator
        // per current culture), 0 gives "0".
        string output = score.ToString("#,#0");
        // levelId 0 selects the "london" title key. Any other value selects "woods".
        string translationKey = "fb_post_title_" + (levelId == 0 ? "london" : "woods");

        System.Collections.Hashtable scorePost = GetBasePost(translator);
        scorePost["name"] = translator.TranslateReplace(translationKey, new string[] { output });
        scorePost["description"] = translator.Translate("fb_post_text");
	    // Replaces the base picture, which sits under "resources", with one under "external".
	    scorePost["picture"] = string.Format("{0}external/img/post_thumb.png", Support.absoluteAddress); 

        return scorePost;
    }
    #endregion
}
