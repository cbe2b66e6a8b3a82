/*
 * Draws a paged score table with immediate-mode GUI and loads each page through a HighscoreRequest
 * coroutine. Start builds the text styles from textStyle, fetches the translator, waits for it and
 * then disables the component, so drawing happens only when other code calls RenderGUI. Show loads
 * the first page. While a page loads, GetScores unsubscribes the previous and next buttons, fades
 * scoresAlpha, and subscribes each button again only if the request reports a page in that
 * direction. guiAlpha, driven by FadeIn and FadeOut, scales every colour drawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class LeaderBoard:MonoBehaviour
{
    public int guiDepth = 1;
    public int leaderboardLength = 5;
    public int fontSize_title = 14;
    public int fontSize_entry = 10;
    public Color leaderBoardBgColor = Color.black;
    public Color[] leaderBoardEntryBg = new Color[]{Color.black,Color.gray};
    
    /// <summary>
    /// Index of the first entry on the current page; it is set as soon as a page request starts.
    /// </summary>
    int scoreOffset;
    public GUIStyle textStyle;
    GUIStyle titleStyle;
    GUIStyle entryStyle;
    GUIStyle scoreStyle;
    bool scoresLoaded;
    List<ScoreEntry> scores = new List<ScoreEntry>();
    /// <summary>
    /// Whole-panel opacity driven by Fade. scoresAlpha separately fades the rows or status text
    /// during page changes, and the two values multiply.
    /// </summary>
    float guiAlpha = 1.0f;
    float scoresAlpha = 1.0f;
    bool hasNext;
    bool hasPrev;
    
    struct FadeInfo{
        public float duration;
        public float targetAlpha;
        
        public FadeInfo(float duration,float targetAlpha)
        {
            this.duration = duration;
            this.targetAlpha = targetAlpha;
        }
    }
    
    public LoadingScreen loadingScreen;
    
    string rankFormat;
    
    Translator translator;
    ButtonManager buttonManager;
    
    Texture2D _plainWhite;
    /// <summary>
    /// Lazily created 1x1 white texture; Apply uploads the pixel so the texture can be drawn.
    /// </summary>
    Texture2D plainWhite
    {
        get 
        {
            if (_plainWhite == null)
            {
                _plainWhite = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                _plainWhite.SetPixel(0, 0, Color.white);
                _plainWhite.Apply();
            }
            return _plainWhite;
        }
    }
    
    
    public Texture2D icon_next, icon_prev;
    
    IEnumerator Start()
    {
        
        buttonManager = Hierarchy.GetComponentWithTag<ButtonManager>("ButtonManager");
        
        titleStyle = new GUIStyle(textStyle);
        titleStyle.fontSize = fontSize_title;
        titleStyle.alignment = TextAnchor.MiddleCenter;
        
        entryStyle = new GUIStyle(textStyle);
        entryStyle.fontSize = fontSize_entry;
        
        scoreStyle = new GUIStyle(entryStyle);
        scoreStyle.alignment = TextAnchor.MiddleLeft;
        
        // Both buttons start unsubscribed, so neither is active until a loaded page reports a
        // neighbour.
        buttonManager.UnsubscribeButton("PREV_BUTTON");
        buttonManager.UnsubscribeButton("NEXT_BUTTON");
        
        // Built from leaderboardLength only here, so changing that length later keeps the old rank
        // padding.
        SetRankFormat();
        
        translator = Localization.GetTranslator();
        
        yield return Localization.WaitForTranslator();
        
        enabled = false;
        
    }
    
    public void Show()
    {
        scoreOffset = 0;
        StartCoroutine(GetScores(scoreOffset,leaderboardLength));
    }
    
    public void Hide()
    {
        buttonManager.UnsubscribeButton("PREV_BUTTON");
        buttonManager.UnsubscribeButton("NEXT_BUTTON");
    }
    
    
    public void RenderGUI()
    {
        
        Master2D.Image("LEADERBOARD_TABLE");
        
        GUI.depth = guiDepth;
        
        GUI.color = FadedColor(Color.white);
        
        Rect tableRect = Master2D.Rectangle("LEADERBOARD_TABLE");
        
        // Insets the table by 5 px on every side for the status text; a table 200 wide at x 0
        // becomes 190 wide at x 5.
        tableRect.width -= 10.0f;
        tableRect.height -= 10.0f;
        tableRect.x += 5.0f;
        tableRect.y += 5.0f;
        
        Rect titleRect = Master2D.Rectangle("LEADERBOARD_TITLE");
        
        Rect entryRect = Master2D.Rectangle("LEADERBOARD_ROW");
        
        float entryHeight = entryRect.height;
        
        Color originColor = GUI.color;
        GUI.color = originColor;
        GUI.Label(titleRect,translator.Translate("leaderboard_title"),titleStyle);
        
        originColor = GUI.color;
        // Row opacity combines scoresAlpha with guiAlpha; at 0.5 each, rows draw at alpha 0.25.
        GUI.color = FadedColor(new Color(1,1,1,scoresAlpha));
        if (scoresLoaded)
        {
            if (scores.Count > 0)
            {
                Rect rankRect = Master2D.Rectangle("LEADERBOARD_RANK");
                Rect pictureRect = Master2D.Rectangle("LEADERBOARD_PICTURE");
                Rect nameRect = Master2D.Rectangle("LEADERBOARD_NAME");
                Rect scoreRect = Master2D.Rectangle("LEADERBOARD_SCORE");
                
                for (int i=0; i<scores.Count; i++)
                {
                    GUI.DrawTexture(pictureRect,scores[i].player.picture);
                    GUI.Label(nameRect,scores[i].player.name,entryStyle);
                    // entryStyle is shared by every row, so its alignment is saved and restored
                    // around the centred rank label.
                    TextAnchor originAlignment = entryStyle.alignment;
                    entryStyle.alignment = TextAnchor.MiddleCenter;
                    GUI.Label(rankRect,scores[i].rank.ToString(rankFormat),entryStyle);
                    entryStyle.alignment = TextAnchor.MiddleLeft;
                    GUI.Label(scoreRect,scores[i].score.ToString(),scoreStyle);
                    entryStyle.alignment = originAlignment;

                    // Moves all four cell rects down by the row template height, so row i sits i
                    // row heights below the first.
                    rankRect.y += entryHeight;
                    pictureRect.y += entryHeight;
                    nameRect.y += entryHeight;
                    scoreRect.y += entryHeight;

                }
                    
            }
            else
            {
                TextAnchor originAlignment = entryStyle.alignment;
                entryStyle.alignment = TextAnchor.MiddleCenter;
                GUI.Label(tableRect,translator.Translate("leaderboard_noscores"),entryStyle);
                entryStyle.alignment = originAlignment;
            }
        }
        else
        {
            TextAnchor originAlignment = entryStyle.alignment;
            entryStyle.alignment = TextAnchor.MiddleCenter;
            GUI.Label(tableRect,translator.Translate("leaderboard_loading"),entryStyle);
            entryStyle.alignment = originAlignment;
        }
        GUI.color = originColor;

        
        // Each button is drawn only while its page exists. A click starts a new request, which
        // hides both buttons until that request finishes.
        if (hasPrev && MenuButton.RenderButtonWithIcon(buttonManager,"PREV_BUTTON","PREV_ICON","PREV_BUTTON",new GUIContent(icon_prev),true))
        {
            // Steps back one page, clamped at 0: offset 5 with length 5 gives 0, and offset 3 also
            // gives 0.
            StartCoroutine(GetScores(Mathf.Max(0,scoreOffset-leaderboardLength),leaderboardLength));
        }
        if (hasNext && MenuButton.RenderButtonWithIcon(buttonManager,"NEXT_BUTTON","NEXT_ICON","NEXT_BUTTON",new GUIContent(icon_next),true))
        {
            StartCoroutine(GetScores(scoreOffset+leaderboardLength,leaderboardLength));
        }
    }
    
    void SetRankFormat()
    {
        rankFormat = string.Empty;
        // One zero per digit of leaderboardLength: 5 gives "0" and 10 gives "00", so rank 3 prints
        // as 03. The zeros set only a minimum width, so rank 12 still prints as 12 with "0".
        int numPlaces = leaderboardLength.ToString().Length;
        for (int i=0; i<numPlaces; i++)
        {
            rankFormat += "0";
        }
    }
    
    IEnumerator GetScores(int offset,int count)
    {
        scoresLoaded = false;
        hasNext = false;
        hasPrev = false;
        scoreOffset = offset;
        buttonManager.UnsubscribeButton("PREV_BUTTON");
        buttonManager.UnsubscribeButton("NEXT_BUTTON");
        // The level id is 0 only when the loading screen's level name equals that exact string,
        // leading space included; any other name maps to 1.
        int levelId = loadingScreen.levelName == " Lv1 - London" ? 0 : 1;
        var req = new HighscoreRequest(levelId,offset,leaderboardLength);
        yield return req.Start();
        // The new rows are stored at once but are not drawn until scoresLoaded turns true after
        // the fade-out.
        scores = req.result;
        float duration = 0.25f;
        var t = new Timer(duration);
        
        // Fades the loading text out over 0.25 s, then the new rows in over another 0.25 s, so a
        // page swap takes about half a second after the request returns.
        while (t){
            scoresAlpha = Mathf.Lerp(1.0f,0.0f,t.progress);
            yield return null;
        }
        
        // Pins the alpha to its end value after the loop rather than relying on the last
        // interpolated frame.
        scoresAlpha = 0.0f;
        
        scoresLoaded = true;
        hasPrev = req.hasPrev;
        hasNext = req.hasNext;
        // The flags are set before HandleButtons because it subscribes only the buttons they
        // allow.
        HandleButtons();
        
        t = new Timer(duration);
        while (t)
        {
            scoresAlpha = Mathf.Lerp(0.0f,1.0f,t.progress);
            yield return null;
        }
        
        scoresAlpha = 1.0f;
        
    }
    
    void HandleButtons()
    {
        if (hasNext)
        {
            buttonManager.SubscribeButton("NEXT_BUTTON");
        }
        

        if (hasPrev)
        {
            buttonManager.SubscribeButton("PREV_BUTTON");
        }
    }
    
    public Coroutine FadeIn(float duration)
    {
        // Fade is started by name so that StopCoroutine by name can cancel a running fade; each
        // new fade replaces the previous one.
        StopCoroutine("Fade");
        return StartCoroutine("Fade",new FadeInfo(duration,1.0f));
    }
    
    public Coroutine FadeOut(float duration)
    {
        StopCoroutine("Fade");
        return StartCoroutine("Fade",new FadeInfo(duration,0.0f));
    }
    
    IEnumerator Fade(FadeInfo info){
        // Starting from the current alpha lets a reversed fade continue smoothly, for example
        // fading in from 0.6 to 1 over the full duration.
        float from = guiAlpha;
        var t = new Timer(info.duration);
        while (t){
            guiAlpha = Mathf.Lerp(from,info.targetAlpha,t.progress);
            yield return null;
        }
        guiAlpha = info.targetAlpha;
    }
    
    Color FadedColor(Color c){
        // Scales only the alpha, keeping the colour's RGB.
        c.a *= guiAlpha;
        return c;
    }
    

}
