/*
 * Tracks which of two characters the player drives and which the AI drives, and swaps them on the
 * ToggleCharacter button. Start waits for level initialization and gives control to mainCharacter.
 * Each swap goes through SetCurrentPlayer, which updates the HUD, camera target, eye components
 * and AI input. Swaps are refused while the game phase is inactive or paused, or when either
 * character forbids switching, and a notice is shown instead.
 */
using UnityEngine;
using System.Collections;

public class PlayerToggling : MonoBehaviour
{
    public ManagedClip switchClip;
    public PlayerControl mainCharacter, companion;
    public ThirdPersonCamera cameraScript;
    public PlayerControl activePlayer { get; private set; }
    public PlayerControl inactivePlayer { get; private set; }
    public PlayerEyesAndRange activePlayerEyes { get; private set; }
    public PlayerEyesAndRange companionPlayerEyes { get; private set; }
    HUD _hud;
    HUD hud
    {
        get { return _hud ? _hud : (_hud = Hierarchy.GetComponentWithTag<HUD>()); }
    }
    Notifications _notifications;
    Notifications notifications
    {
        get { return _notifications ?? (_notifications = Hierarchy.GetComponentWithTag<Notifications>()); }
    }
    GamePhase _gamePhase;
    GamePhase gamePhase
    {
        get { return _gamePhase ?? (_gamePhase = Hierarchy.GetComponentWithTag<GamePhase>()); }
    }
    PauseScreen _pause;
    PauseScreen pause
    {
        get { return _pause ?? (_pause = Hierarchy.GetComponentWithTag<PauseScreen>()); }
    }

    Timer companionBusyTimer;
    Timer switchDelayTimer;

    public bool allowCompanion = true;

    void Awake()
    {
        // When the companion is not allowed, it is deactivated in Awake so it never takes part.
        if(!allowCompanion && companion != null)
            companion.gameObject.SetActiveRecursively(false);
    }

    IEnumerator Start()
    {
        yield return LevelInitialization.WaitUntilReady();
        SetCurrentPlayer(mainCharacter, companion);
        // SetCurrentPlayer already fills these, so this branch only runs if mainCharacter has no
        // PlayerEyesAndRange.
        if(activePlayerEyes == null)
        {
            activePlayerEyes = mainCharacter.GetComponent<PlayerEyesAndRange>();
            companionPlayerEyes = companion.GetComponent<PlayerEyesAndRange>();
        }
        switchClip = ManagedAudio.GetClip("player_switch_character");
    }

    void Update()
    {
        if (!allowCompanion)
            return;
        if (Input.GetButtonDown("ToggleCharacter"))
        {
            ToggleCharacter();
        }
    }

    public void DisablePlayers()
    {
        // Both characters are turned off with this component passed as the owner, and
        // EnablePlayers turns them back on with the same owner.
        mainCharacter.allowControl.Off(this);
        if (companion != null)
            companion.allowControl.Off(this);
    }

    public void EnablePlayers()
    {
        mainCharacter.allowControl.On(this);
        if (companion != null)
            companion.allowControl.On(this);
    }

    public bool IsActiveChar(PlayerControl control)
    {
        return control == activePlayer;
    }

    void ToggleCharacter()
    {
        // No switching before the GamePhase is active or while the pause screen is enabled. If no
        // GamePhase is found, this check is skipped.
        if (gamePhase != null && (!gamePhase.active || pause.enabled))
            return;

        if (inactivePlayer == null || !activePlayer.allowCharacterSwitch || !inactivePlayer.allowCharacterSwitch || !allowCompanion)
        {
            // The blocked notice shows at most once per 2 seconds, and not within 1 second of a
            // successful switch, because either running timer suppresses it.
            if (!companionBusyTimer && !switchDelayTimer)
            {
                notifications.DisplayMessage(typeWriter: false, useUserLayout: false, time: 1f, text: new string[]{"switch_blocked"});
                companionBusyTimer = new Timer(2f);
            }

            return;
        }

        switchDelayTimer = new Timer(1f);

        if(switchClip != null)
            switchClip.PlayOnce(transform.position);

        // Each role flips to the other character. For example, with mainCharacter active,
        // companion becomes active and mainCharacter inactive.
        PlayerControl newActive = activePlayer == mainCharacter ? companion : mainCharacter;
        PlayerControl newInactive = (inactivePlayer == mainCharacter) ? companion : mainCharacter;
        SetCurrentPlayer(newActive, newInactive);
    }

    void SetCurrentPlayer(PlayerControl newActive, PlayerControl newInactive)
    {
        hud.SwitchChar(newActive.status.character);
        activePlayer = newActive;
        inactivePlayer = newInactive;
        activePlayer.gameObject.BroadcastMessage("OnPlayerControlToggled", PlayerControlMode.player);
        EventHandler.PlayerSwitched(activePlayer.gameObject);
        activePlayer.GetComponent<CharacterInputAI>().Disable();

        cameraScript.target = activePlayer.transform;
        // The active character's Navigator is read here and later passed into the inactive
        // character's AI through Enable.
        Navigator nav = (Navigator)activePlayer.GetComponent(typeof(Navigator));
        activePlayerEyes = activePlayer.GetComponent<PlayerEyesAndRange>();
        companionPlayerEyes = newInactive != null ? inactivePlayer.GetComponent<PlayerEyesAndRange>() : null;

        // Without a companion there is no one to hand the AI to.
        if (newInactive != null)
        {
            inactivePlayer.gameObject.BroadcastMessage("OnPlayerControlToggled", PlayerControlMode.ai, SendMessageOptions.DontRequireReceiver);
            inactivePlayer.GetComponent<CharacterInputAI>().Enable(nav);
        }
    }
}
