/*
 * Pause menu. A coroutine started in Start polls the toggle keys every frame and opens or closes
 * the screen. Opening adds a zero time modifier, hides the HUD camera and notifications, disables
 * the players and fades the help screen in; closing reverses each step. Level start and level
 * complete events decide whether it may open, and busy blocks new transitions until a fade
 * finishes. Quit fades to black, drops the time modifier and loads the main menu scene.
 */
using UnityEngine;
using System.Collections;

public class PauseScreen : IngameInterfaceScreen {
	
	public KeyCode[] toggleKeys;
	public Texture2D ornament;
	private readonly string menuScene = "1_MainMenu";
	
	private bool inGame = true;
	
	private HelpScreen _help;
	private HelpScreen help {
		get {
			return _help = (object)_help != null ? _help : Hierarchy.GetComponentWithTag<HelpScreen>();
		}
	}
	
	protected override void Start(){
		base.Start();
		
		StartCoroutine(CheckInput());
	}
	
	/// <summary>
	/// A coroutine keeps running while its behaviour is disabled, so this loop can still call
	/// Enable after the screen was closed.
	/// </summary>
	private IEnumerator CheckInput(){
		while(true){
			if(PausePressed()){
				if(enabled){
					Disable();
				}
				else{
					Enable();
				}
			}
			
			yield return null;
		}
	}
	
	private bool PausePressed(){
		foreach(KeyCode toggleKey in toggleKeys){
			if(Input.GetKeyDown(toggleKey)){
				return true;
			}
		}
		return false;
	}
	
	private void Awake(){
		// Subscribing here and removing the handler in OnDestroy keeps the static event from
		// calling a destroyed screen.
		EventHandler.onGeneralEvent += OnGeneralEvent;
	}
	
	private void OnDestroy(){
		EventHandler.onGeneralEvent -= OnGeneralEvent;
	}
	
	private void OnGeneralEvent(EventHandler.EventType eventType, float timeStamp){
		if(eventType == EventHandler.EventType.LEVEL_START){
			inGame = true;
		}
		else if(eventType == EventHandler.EventType.LEVEL_COMPLETE){
			inGame = false;
		}
	}
	
	public override void Enable(){
		// Opening is refused while a transition runs, and after LEVEL_COMPLETE until the next
		// LEVEL_START.
		if(!busy && inGame){
			base.Enable();
			StartCoroutine(_Enable());
		}
	}
	
	private IEnumerator _Enable(){
		busy = true;
		// The modifier is keyed on this screen; _Disable and _Quit remove it by the same key.
		TimeManager.AddTimeModifier(this, 0f);
		hudCam.enabled = false;
		notifications.hide = true;
		players.DisablePlayers();
		// busy stays set until the help fade completes, so the pause key, resume and quit do
		// nothing mid-fade.
		yield return help.Fade(1f, fadeTime);
		busy = false;
	}
	
	public override void Disable(){
		if(!busy){
			base.Disable();
			StartCoroutine(_Disable());
		}
	}
	
	private IEnumerator _Disable(){
		busy = true;
		TimeManager.RemoveTimeModifier(this);
		hudCam.enabled = true;
		notifications.hide = false;
		players.EnablePlayers();
		yield return help.Fade(0f, fadeTime);
		busy = false;
	}
	
	private void RegisterButtons(){
		// i runs from 1 to 4, matching the four PAUSE_BUTTON elements drawn in OnGUI.
		for(int i=1; i<5; i++){
			bm.SubscribeButton("PAUSE_BUTTON_" + i);
		}
	}
	
	private void UnRegisterButtons(){
		for(int i=1; i<5; i++){
			bm.UnsubscribeButton("PAUSE_BUTTON_" + i);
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
		// The modifier is dropped here because _Disable, its other remover, does not run on quit.
		TimeManager.RemoveTimeModifier(this);
		busy = false;
		MainGUI.screenMode = MainGUI.GUIScreenMode.main;
		Loading.LoadScene(menuScene);
	}
	
	protected override void OnGUI(){
		base.OnGUI();
		
		GUI.Label(Master2D.Rectangle("PAUSE_TITLE"), translator.Translate("pause_title"), GUIStyles.GetStyle("TITLE", 25));
		
		Rect r = Master2D.Rectangle("PAUSE_ORNAMENT_TOP");
		// Scaling by (1, -1) around the rect's centre mirrors the top ornament vertically. The
		// matrix is reset before the bottom ornament so it is drawn unflipped.
		GUIUtility.ScaleAroundPivot(new Vector2(1f, -1f), Math.Center(r));
		GUI.DrawTexture(r, ornament, ScaleMode.ScaleToFit);
		GUI.matrix = Matrix4x4.identity;
		GUI.DrawTexture(Master2D.Rectangle("PAUSE_ORNAMENT_BOTTOM"), ornament, ScaleMode.ScaleToFit);
		
		// Resume and quit are inactive while busy, but the fullscreen and audio toggles stay
		// clickable.
		if(MenuButton.RenderButton(bm, "PAUSE_BUTTON_1", translator.Translate("pause_resume"), !busy)){
			Disable();
		}
		
		// The label id follows the current state: in fullscreen the button shows
		// pause_fullscreen_off.
		string fullscreenTextId = Screen.fullScreen ? "pause_fullscreen_off" : "pause_fullscreen_on";
		if(MenuButton.RenderButton(bm, "PAUSE_BUTTON_2", translator.Translate(fullscreenTextId))){
			GameSettings.ToggleFullScreen();
		}
		
		string audioTextId = (GameSettings.audioMode == GameSettings.AudioMode.off) ? "pause_audio_off" : "pause_audio_on";
		if(MenuButton.RenderButton(bm, "PAUSE_BUTTON_3", translator.Translate(audioTextId))){
			GameSettings.ToggleAudio();
		}
		
		if(MenuButton.RenderButton(bm, "PAUSE_BUTTON_4", translator.Translate("pause_quit"), !busy)){
			Quit();
		}
	}
	
}
