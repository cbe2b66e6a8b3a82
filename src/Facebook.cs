/*
 * Bridges the game to a browser-side Facebook script, sending JavaScript through
 * Application.ExternalEval and receiving answers as SendMessage calls addressed to this object's
 * name. Login coroutines set loginResult to PENDING, ask the page for a login dialog, and poll
 * until OnUserData builds a Person from the returned JSON and sets SUCCESS, or sets ERROR. On
 * success OnUserData also raises onLogin. Graph and FQL requests run one at a time behind the
 * static requestPending flag, and the latest response is kept in graphResult. All state is static;
 * the component instance exists so the browser has a named object to call back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

/// <summary>
/// Handles all Facebook features including login, dialogs, 
/// profile computation, and server callback.  This facilitates a single
/// instance of the Facebook plugin which provides requests to users 
/// depending on what the result of the login was.
/// </summary>
public class Facebook : MonoBehaviour
{
	// used for checking internal instances
	private static Facebook instance = null;
	
	public static event Action<Person> onLogin;
	public static event Action onLogout;
	
	static bool requestPending;	// Prevent overlapping GraphRequest calls
	
	public static readonly bool useFacebook = false;


	public static ServerResponse loginResult { get; private set; }
	public static object graphResult { get; private set; }
	public static Person user { get; private set; }

	
	#region Unity hooks

	protected void Start()
    {
		StartCoroutine(_Start());
	}
	
	IEnumerator _Start()
    {
		yield return LevelInitialization.WaitUntilReady();
		
        // The first instance to finish waiting becomes the singleton and survives scene loads. Any
        // later copy destroys its own GameObject, so browser callbacks reach exactly one receiver.
        if (instance == null)
        {
			instance = this;
            DontDestroyOnLoad(gameObject);
			
			Init(FacebookConfig.appId);
		}
		else
			Destroy(gameObject);
	}
	
	
	// reset state and get ready for login
	static void Init(string appId)
    {
		graphResult = null;

		// Init clears graphResult and sets loginResult to NONE, so _Login will not return early.
		loginResult	= ServerResponse.NONE;
		
		if(useFacebook)
	        TrySilentLogin();
	}
	#endregion


	#region Login
	
	public static Coroutine TrySilentLogin()
    {
		return Coroutines.Run(_TrySilentLogin());
	}
	
	static IEnumerator _TrySilentLogin()
    {
		yield break;
	}

	// use the configured test user data
	private static void DoEditorLogin()
    {
        if (FacebookConfig.allowLoginInEditor)
            instance.OnUserData(FacebookConfig.testUserData);
        else
            loginResult = ServerResponse.NONE;
    }
	
	public static Coroutine Login()
    {
		return Login(FacebookConfig.permissions);	
	}

	public static Coroutine Login(string[] permissions)
    {
		return Coroutines.Run(_Login(permissions));
	}

	static IEnumerator _Login(string[] permissions)
    {
		// If a login is already in flight, this call returns at once instead of opening a second
		// dialog.
		if(loginResult == ServerResponse.PENDING)
			yield break;
				
		loginResult	= ServerResponse.PENDING;
		// The page answers asynchronously by calling OnUserData on this object. RemoveLoginMenu
		// also ends the wait below, because it resets loginResult to NONE.
		instance.ShowLoginMenu(permissions);
		
		// Wait for async response; OnUserData callback from JS
		while(loginResult == ServerResponse.PENDING)
			yield return null;
	}

	// Requests user/friends info from Facebook
	static Coroutine GetUserInfo()
    {
		return Coroutines.Run(_GetUserInfo());
	}
	
	static IEnumerator _GetUserInfo()
    {
		loginResult	= ServerResponse.PENDING;

		string query = "SELECT uid, name, first_name, pic_square FROM user WHERE uid = me()";
		
		// OnUserData expects an array whose first element is a hashtable row, which is the shape
		// an FQL result takes here. If the request fails, graphResult is null and OnUserData sets
		// ERROR.
		yield return FqlRequest(query);
		OnUserData(graphResult);
	}
	#endregion


	#region Public access

	public static void Logout()
    {
		user = null;
		Application.ExternalEval("FBS.logout();");
        if (onLogout != null)
            onLogout();
	}
	
	public static bool IsLoggedIn()
    {
        return (user != null);
    }

	public static Coroutine FqlRequest(string query )
    {
        Hashtable parameters = new Hashtable();
        parameters.Add("query", query);
        return GraphRequest("fql.query", "GET", parameters);
	}

	public static Coroutine GraphRequest(string graphPath, string httpMethod, Hashtable parameters)
    {
		return Coroutines.Run(_GraphRequest(graphPath, httpMethod, parameters));
	}

	static IEnumerator _GraphRequest(string graphPath, string httpMethod, Hashtable parameters)
    {
		// A request in flight finishes first, so the two do not share the result and pending flag.
		while(requestPending)
        {
			yield return null;
		}
		// The flag is set before the request starts, so other callers queue in the loop above
		// until OnGraphRequest or OnGraphRequestFailed clears it.
		requestPending = true;

		FB_GraphRequest req = new FB_GraphRequest(graphPath, httpMethod, parameters);
		yield return req.Start();
		
		// OnGraphRequest stores the result and clears requestPending, which releases the next
		// queued request.
		OnGraphRequest(req.result);

		while(requestPending)
        {
			yield return null;
		}
	}

	public static void OnGraphRequest(object result)
    {
		graphResult	= result;
		requestPending = false;
	}

	public static void OnGraphRequestFailed(string error)
    {
		graphResult	= null;
		requestPending = false;
	}

	#endregion


	#region Internals
	
	// called from browser, onLoginReady
	public void OnUserData(string json )
    {
        OnUserData(JSON.JsonDecode(json));
	}
	
	public static void OnUserData(object jsonObject)
    {
		Debug.Log(string.Format("[FB] User info received ({0})", JSON.JsonEncode(jsonObject)));

        try
        {
            // A null or non-array input, an empty array, or a bad row throws inside this block.
            // Each of these lands in the catch and leaves user unchanged.
            ArrayList results = jsonObject as ArrayList;
            Hashtable user_profile = results[0] as Hashtable;

            Person person = Person.Create(user_profile);
            person.LoadPicture();

            user = person;
            loginResult = ServerResponse.SUCCESS;
            if (onLogin != null)
                onLogin(person);
        }
        catch (Exception)
        {
            loginResult = ServerResponse.ERROR;
            Debug.Log ("[FB] User info invalid. No session available.");
            return;
        }
	}
	
	// Spawn menu and pass current gameObject and callback for events.
	void ShowLoginMenu(string[] permissions)
    {
        // This builds a JavaScript array literal. For { "publish_stream" } the loop produces new
        // Array('publish_stream', and the trailing comma is then overwritten with ')'. A null or
        // empty array gives new Array().
        StringBuilder sb = new StringBuilder("new Array(");
        if (permissions != null && permissions.Length > 0)
        {
            foreach (var perm in permissions)
            {
                sb.Append("'").Append(perm).Append("',");
            }
            sb[sb.Length - 1] = ')';
        }
        else
        {
            sb.Append(")");
        }

        StringBuilder eval = new StringBuilder();
		// The script passes this object's name and the OnUserData callback name to FBS.login. If
		// FBS is missing, the script sends the string 'FBS undefined' to the same callback
		// instead.
		eval.Append("(function() {\n")
				.Append("\t\t\t\tvar gameObject\t= '").Append(gameObject.name).Append("';\n")
				.Append("\t\t\t\tvar callback\t= 'OnUserData';\n")
                .Append("\t\t\t\tvar permissions\t= ").Append(sb.ToString()).Append(";\n")
				.Append("\t\t\t\t\n")
				.Append("\t\t\t\tif (typeof(FBS) == 'undefined') {\n")
				.Append("\t\t\t\t\tGetUnity().SendMessage(gameObject, callback, 'FBS undefined');\n")
				.Append("\t\t\t\t}\n")
				.Append("\t\t\t\telse {\n")
				.Append("\t\t\t\t\tFBS.login(gameObject, callback, permissions);\n")
				.Append("\t\t\t\t}\n")
				.Append("\t\t\t})();");
		Application.ExternalEval(eval.ToString());
	}
	
	// Close menu and reset loginResult
	public static void RemoveLoginMenu()
    {
		Application.ExternalEval("FBS.hideDialog();");

        loginResult = ServerResponse.NONE;
	}
	#endregion
}
