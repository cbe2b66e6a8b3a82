using UnityEngine;
using System.Collections;

public class AudioVideoButtons : MonoBehaviour
{
	public Texture2D icon_goFullScreen;
	public Texture2D icon_goWindowed;
	public Texture2D icon_audioOn;
	public Texture2D icon_audioOff;

	public bool enableOnStart = true;
	public int guiDepth = -999;
	[HideInInspector]
	public float alpha = 1f;

	Translator translator;
	ButtonManager buttonManager;
	GUIButton audioButton;
	GUIButton fullscreenButton;

	#region Modules

	Texture2D _plainBlack;

	Texture2D plainBlack
    {
		get
        {
			if(_plainBlack == null)
			{
				_plainBlack = new Texture2D(1, 1, TextureFormat.RGB24, false);
				_plainBlack.SetPixel(0, 0, Color.black * 0.6f);
				_plainBlack.Apply();
			}
			return _plainBlack;
		}
	}
    #endregion


	#region Unity3d hooks

    IEnumerator Start()
    {
		enabled = false;
		yield return LevelInitialization.WaitUntilReady();
		
		buttonManager = Hierarchy.GetComponentWithTag<ButtonManager>("ButtonManager");
		
		audioButton = new GUIButton(icon_audioOn, icon_audioOn, icon_audioOn);
		fullscreenButton = new GUIButton(icon_goFullScreen, icon_goFullScreen, icon_goFullScreen);
		
		buttonManager.SubscribeButton("AUDIO_ICON");
		buttonManager.SubscribeButton("FULLSCREEN_ICON");
		
		enabled = enableOnStart;
	}

    void OnGUI()
    {
		GUI.depth = guiDepth;
		
		if(alpha <= 0)
			return;
		
		GUI.color = new Color(1f, 1f, 1f, alpha);
		Color old = GUI.color;
		GUI.color = Color.black * 0.6f;
		GUI.DrawTexture(Master2D.Rectangle("AV_BG"), plainBlack);
		GUI.color = old;
		
		Texture2D fullscreenDefault = Screen.fullScreen ? icon_goWindowed : icon_goFullScreen;

		fullscreenButton.normal = fullscreenDefault;
		fullscreenButton.hover = fullscreenDefault;
		fullscreenButton.click = fullscreenDefault;

		if(fullscreenButton.RenderButton(buttonManager, "FULLSCREEN_ICON"))
			GameSettings.ToggleFullScreen();

		#if UNITY_WEBPLAYER
		Texture2D audioDefault = icon_audioOn;
		switch(GameSettings.audioMode)
		{
			case GameSettings.AudioMode.on: audioDefault = icon_audioOn; break;
			case GameSettings.AudioMode.off: audioDefault = icon_audioOff; break;
		}
		audioButton.normal = audioDefault;
		audioButton.hover = audioDefault;
		audioButton.click = audioDefault;
		if(audioButton.RenderButton(buttonManager, "AUDIO_ICON"))
			GameSettings.ToggleAudio();

		#endif
	}
	#endregion
}
