using UnityEngine;
using System.Collections;

/// <summary>
/// Heals the character by adding extraHealth
/// to the current health value.
/// </summary>
public class Heal : MonoBehaviour {

    public int extraHealth = 50;           // the amount of health to add.
    public ParticleEmitter healingEffect;                // pick up health effect.

    private GameObject _go;
    private GameObject go {
        get {
            if (_go == null)
                _go = gameObject;
            return _go;
        }
    }
    private CharacterStatus _status;
    private CharacterStatus status {
        get { return _status ?? (_status = GetComponent<CharacterStatus>()); }
    }
    
    /// <summary>
    /// Health is added without any cap here; the effect coroutine ignores its target argument.
    /// </summary>
    public void StartHeal() {
        status.health += extraHealth;
        StartCoroutine(HealFunction(go));
    }
    
    // Show the healing effect for a short moment.
    public IEnumerator HealFunction(GameObject target) {
        // Emits particles for half a second only.
        healingEffect.emit = true;
        yield return new WaitForSeconds(0.5f);
        healingEffect.emit = false;
    }
}
