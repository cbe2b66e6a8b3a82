/*
 * Spends a character's med kits. Each use heals this character through its Heal component. It also
 * heals the other character from PlayerToggling when that one stands within healingRange. Then it
 * plays a pickup sound.
 */
using UnityEngine;

public class Medic : MonoBehaviour
{
    private Transform _trans;
    private PlayerToggling _toggle;

    public int medKits;
    public ManagedClip useKitClip;
    public int healingRange = 5;
    private PlayerControl companion;
    private Heal heal;
    private Heal companionHeal;

    private new Transform trans {
        get { return _trans ? _trans : (_trans = transform); }
    }
    private PlayerToggling toggle {
        get { return _toggle ?? (_toggle = Hierarchy.GetComponentWithTag<PlayerToggling>()); }
    }

    public bool allowCompanionHeal {
        // The distance check is strict, so with healingRange 5 a companion exactly 5 units away is
        // not healed.
        get { return Vector3.Distance(trans.position, companion.trans.position) < healingRange; }
    }

    void Start()
    {
        // Whichever of the two toggled characters is not this one becomes the companion. Start
        // must run before allowCompanionHeal or UseKit, since both read companion.
        if (toggle.mainCharacter.gameObject == gameObject)
            companion = toggle.companion;
        else
            companion = toggle.mainCharacter;

        heal = GetComponent<Heal>();
        companionHeal = companion.GetComponent<Heal>();
    }

    public void UseKit()
    {
        // With zero or fewer kits nothing is healed, no kit is spent and no sound plays.
        if (medKits <= 0)
            return;

        if (allowCompanionHeal && companionHeal)
            companionHeal.StartHeal();
        if (heal)
            heal.StartHeal();

        medKits--;

        useKitClip = ManagedAudio.GetClip("pickup_use_medkit");
        if (useKitClip != null)
            useKitClip.PlayOnce(transform.position);
    }
}
