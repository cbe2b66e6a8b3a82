/*
 * End-of-level results screen. Enable takes the score and accuracy from the Scoring component and
 * works out an accuracy bonus and a total. OnGUI lays these out with the buttons, and submitStatus
 * drives an optional Facebook flow. Submitting logs in if needed, sends the total to the game
 * server and posts to the feed once the server accepts it. Otherwise the failure shows for
 * feedbackDuration seconds before the button is offered again. Skip fades out and loads a scene
 * that depends on the current level.
 */
using UnityEngine;
using System.Collections;

public class ResultScreen : IngameInterfaceScreen {
	
	public Texture2D ornament, facebookIcon;
	public string numberFormat = "#,#0";
	public float feedbackDuration = 3f;
	private readonly string menuScene = "1_MainMenu";
	
	private Scoring scoring;
	
	private GUIStyle scoreTitleStyle;
	private GUIStyle scoreCalcStyle;
	private GUIStyle scorePlusStyle;
	private GUIStyle scoreTotalStyle;
	
	private float multiplier;
	private int score;
	private int accuracy;
	private int bonus;
	private int total;
	
	private ServerResponse submitStatus;
	
	protected override void Start(){
		base.Start();
		
		scoring = Hierarchy.GetComponentWithTag<Scoring>("Scoring");
		
		// Each style is a copy of TITLE, so changing its size and weight leaves the shared style
		// alone.
		scoreTitleStyle = new GUIStyle(GUIStyles.GetStyle("TITLE"));
		scoreTitleStyle.fontSize = 25;
		scoreTitleStyle.fontStyle = FontStyle.Normal;
		
		scoreCalcStyle = new GUIStyle(GUIStyles.GetStyle("TITLE"));
		scoreCalcStyle.fontSize = 15;
		scoreCalcStyle.fontStyle = FontStyle.Normal;
		
		scorePlusStyle = new GUIStyle(GUIStyles.GetStyle("TITLE"));
		scorePlusStyle.fontSize = 35;
		scorePlusStyle.fontStyle = FontStyle.Normal;
		
		scoreTotalStyle = new GUIStyle(GUIStyles.GetStyle("TITLE"));
		scoreTotalStyle.fontSize = 38;
		scoreTotalStyle.fontStyle = FontStyle.Normal;
	}
	
	public override void Enable(){
		base.Enable();
		
		// The values are taken each time the screen opens. A score of 1000 and playerAccuracy
		// 0.756 give accuracy 76, multiplier 0.76, bonus 760 and total 1760.
		score = scoring.score;
		accuracy = Mathf.RoundToInt(scoring.playerAccuracy * 100);
		multiplier = accuracy * 0.01f;
		bonus = Mathf.RoundToInt(multiplier * score);
		total = score + (bonus);
	}
	
	private void RegisterButtons(){
		for(int i=1; i<3; i++){
			string button = string.Format("RESULT_BUTTON_{0}", i);
			// Button 2 is the Facebook post button, subscribed only when Facebook is in use;
			// unregistering removes both buttons regardless.
			if(Facebook.useFacebook || button != "RESULT_BUTTON_2"){
				bm.SubscribeButton(button);
			}
		}
	}
	
	private void UnRegisterButtons(){
		for(int i=1; i<3; i++){
			string button = string.Format("RESULT_BUTTON_{0}", i);
			bm.UnsubscribeButton(button);
		}
	}
	
	protected override void OnGUI(){
		base.OnGUI();
		
		GUI.Label(Master2D.Rectangle("RESULT_TITLE"), translator.Translate("result_completed"), scoreTitleStyle);
		
		Master2D.TextWithOutline(Master2D.Rectangle("RESULT_CALC_SCORE", 0, 0), translator.Translate("result_score"), scoreCalcStyle);
		Master2D.TextWithOutline(Master2D.Rectangle("RESULT_CALC_SCORE", 0, 1), score.ToString(numberFormat), scoreCalcStyle);
		
		Master2D.TextWithOutline(Master2D.RectangleColumn("RESULT_CALC_SCORE", 1), "+", scorePlusStyle);
		
		// The bonus is followed by its percentage, for example "760 (76%)" with the default
		// format.
		string scoreBonus = string.Format("{0} ({1}%)", bonus.ToString(numberFormat), accuracy);
		Master2D.TextWithOutline(Master2D.Rectangle("RESULT_CALC_SCORE", 2, 0), translator.Translate("result_accuracy"), scoreCalcStyle);
		Master2D.TextWithOutline(Master2D.Rectangle("RESULT_CALC_SCORE", 2, 1), scoreBonus, scoreCalcStyle);
		
		string totalText = string.Format("{0} {1}", translator.Translate("result_total"), total.ToString(numberFormat));
		Master2D.TextWithOutline(Master2D.Rectangle("RESULT_TOTAL"), totalText, scoreTotalStyle);
		
		Rect r = Master2D.Rectangle("RESULT_ORNAMENT_TOP");
		GUIUtility.ScaleAroundPivot(new Vector2(1f, -1f), Math.Center(r));
		GUI.DrawTexture(r, ornament, ScaleMode.ScaleToFit);
		GUI.matrix = Matrix4x4.identity;
		
		if(MenuButton.RenderButton(bm, "RESULT_BUTTON_1", translator.Translate("result_skip"), !busy)){
			Quit();
		}
		
		if(Facebook.useFacebook){
			// While a submission is pending, has succeeded or has failed, a status line takes the
			// place of the post button. Otherwise the button shows, active only when the status is
			// NONE and the screen is not busy.
			if(submitStatus == ServerResponse.PENDING){
				GUI.Label(Master2D.Rectangle("RESULT_SUBMIT_FEEDBACK"), translator.Translate("post_progress"), scoreCalcStyle);
			}
			else if(submitStatus == ServerResponse.SUCCESS){
				GUI.Label(Master2D.Rectangle("RESULT_SUBMIT_FEEDBACK"), translator.Translate("post_success"), scoreCalcStyle);
			}
			else if(submitStatus == ServerResponse.ERROR || submitStatus == ServerResponse.NO_SESSION){
				GUI.Label(Master2D.Rectangle("RESULT_SUBMIT_FEEDBACK"), translator.Translate("post_error"), scoreCalcStyle);
			}
			else{
				bool postScoreButtonActive = !busy && submitStatus == ServerResponse.NONE;
				if(MenuButton.RenderButtonWithIcon(bm, "RESULT_BUTTON_2", "RESULT_BUTTON_2_ICON", "RESULT_BUTTON_2_TEXT", new GUIContent(translator.Translate("result_postscore"), facebookIcon), postScoreButtonActive)){
					Submit();
				}
			}
		}
		
		// The bottom ornament uses a different layout element depending on whether the Facebook
		// row is shown.
		if(Facebook.useFacebook){
			GUI.DrawTexture(Master2D.Rectangle("RESULT_ORNAMENT_BOTTOM"), ornament, ScaleMode.ScaleToFit);
		}
		else{
			GUI.DrawTexture(Master2D.Rectangle("RESULT_ORNAMENT_BOTTOM_NO_FB"), ornament, ScaleMode.ScaleToFit);
		}
	}
	
	private void OnEnable(){
		RegisterButtons();
	}
	
	private void OnDisable(){
		UnRegisterButtons();
	}
	
	private void Quit(){
		if(!busy){
			StartCoroutine(_Quit());
		}
	}
	
	private IEnumerator _Quit(){
		busy = true;
		FaderOnGUI.color = Color.black;
		yield return FaderOnGUI.FadeOut(fadeTime);
		TimeManager.RemoveTimeModifier(this);
		
		string scene = string.Empty;
		// Finishing the forest level leads into the London level; every other level goes back to
		// the main menu screen.
		if(Application.loadedLevelName == " Lv2 - Forest"){
			scene = " Lv1 - London";
		}
		else{
			MainGUI.screenMode = MainGUI.GUIScreenMode.main;
			scene = menuScene;
		}
		
		Loading.LoadScene(scene);
		busy = false;
	}
	
	private Coroutine Submit(){
		return StartCoroutine(_Submit());
	}
	
	private IEnumerator _Submit(){
		// A submission that is already underway or finished is ignored, so repeated clicks send
		// one request.
		if(submitStatus != ServerResponse.NONE){
			yield break;
		}
		
		submitStatus = ServerResponse.PENDING;
		Debug.Log("starting submit");
		
		if(!Facebook.IsLoggedIn()){
			// Switches to a 950 by 500 window before the login call.
			Screen.SetResolution(950, 500, false);
			Debug.Log("User not logged in. Trying to login now");
			yield return Facebook.Login();
			
			if(!Facebook.IsLoggedIn()){
				Debug.Log("Tried login but user refused\n" + Facebook.loginResult);
				// Going back to NONE brings the post button back for another try.
				submitStatus = ServerResponse.NONE;
				yield break;
			}
		}
		
		Debug.Log("User passed login check for submit\n" + Facebook.user);
		
		// The London level is id 0, and any other level is id 1.
		int levelId = Application.loadedLevelName == " Lv1 - London" ? 0 : 1;
		SubmitScoreRequest req = new SubmitScoreRequest(Facebook.user.id, total, levelId);
		
		yield return req.Start();
		
		//if server recieved the score, post to Facebook
		if(req.result == ServerResponse.SUCCESS){
			//prepare post
			Hashtable post = FacebookConfig.GetScorePost(translator, total, levelId);
			
			//post to facebook
			yield return Facebook.GraphRequest("/me/feed", "POST", post);
			// The graph result is only logged; the status becomes SUCCESS after this either way.
			Debug.Log("POST RESULT: " + JSON.JsonEncode(Facebook.graphResult));
			
			//set submit status to success
			submitStatus = ServerResponse.SUCCESS;
		}
		//otherwise, wait X seconds and re-enable submit button
		else{
			// The server's result, for example ERROR or NO_SESSION, shows as the error text for
			// feedbackDuration seconds, then the status returns to NONE.
			submitStatus = req.result;
			Timer t = new Timer(feedbackDuration, true);
			yield return t.Wait();
			submitStatus = ServerResponse.NONE;
		}
	}
}
