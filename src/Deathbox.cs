/*
 * Trigger volume that deals 500 damage to any living character that enters it. Setting lethal also
 * turns its collider on or off.
 */
using UnityEngine;

public class Deathbox : MonoBehaviour
{
    private bool _lethal = false;
    
    public bool lethal
    {
        get { return _lethal; }
        set
        {
            _lethal = value;
            // The collider may be absent, in which case only the flag changes.
            if (col)
            {
                col.enabled = _lethal;
            }
        }
    }
    
    private Collider _col = null;
    
    private Collider col
    {
        get
        {
            if (_col == null)
                _col = GetComponent<Collider>();
            return _col;
        }
    }
    /// <summary>
    /// Starts lethal, which also turns the collider on.
    /// </summary>
    public void Start()
    {
        lethal = true;
    }
    
    private void OnTriggerEnter(Collider other)
    {
        CharacterStatus cs = Hierarchy.GetComponentInParents<CharacterStatus>(other.transform);
        
        if (cs != null && cs.health > 0)
            cs.Damage(500, gameObject);
    }

}
