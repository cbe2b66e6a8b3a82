/*
 * Two input gates live here: AllowToggle, a switch that any number of owners can turn off and that
 * can be chained under master toggles, and ActionAxis, a mouse-look rotator. ActionAxis keeps its
 * own yaw and pitch, seeded in Start from the rotation of the object tagged Player. Each Update
 * adds scaled mouse movement to them, clamps the pitch and rebuilds the rotation from them. The
 * forward setter is the way to aim it from outside without the next Update snapping it back.
 */
using UnityEngine;

[System.Serializable]
public class AllowToggle{
	public string debugName = "unnamed";
	private System.Collections.Generic.List<object> blockers = new System.Collections.Generic.List<object>();
	private System.Collections.Generic.List<AllowToggle> masters = new System.Collections.Generic.List<AllowToggle>();
	
	/// <summary>
	/// Allowed only when every master is allowed and no blocker is registered, so one blocked
	/// master blocks every toggle chained under it.
	/// </summary>
	public bool allowed{
		get{
			foreach(AllowToggle master in masters){
				if(master.allowed == false){
					return false;
				}
			}
			
			return blockers.Count == 0;
		}
	}
	
	public void AddMaster(AllowToggle master){
		masters.Add(master);
	}
	
	public void On(MonoBehaviour o){
		blockers.Remove(o);
	}
	
	/// <summary>
	/// Each Off adds one entry and each On removes one, so an owner that calls Off twice stays
	/// blocking until it calls On twice.
	/// </summary>
	public void Off(MonoBehaviour o){
		blockers.Add(o);
	}
	
	public static implicit operator bool(AllowToggle allow){
		return allow.allowed;
	}
}

public class ActionAxis : MonoBehaviour {
	
	/// <summary>
	/// Counts outstanding blocks. Setting false adds one; setting true removes one but never goes
	/// below zero. Rotation is allowed only at zero: two callers setting false and then one setting
	/// true leaves 1, so it stays blocked.
	/// </summary>
	private int _allowRotation;
	public bool allowRotation{
		get{ return _allowRotation == 0; }
		set{
			_allowRotation = Mathf.Max(0, _allowRotation + (value ? -1 : 1));
		}
	}
	
	public float horizontalSensitivity = 360f;
	public float verticalSensitivity = 360f;
	public float fullscreenMultiplier = 0.8f;
	
	private float angleV;
	private float angleH;
	private Transform _trans;
	private Transform trans{
		get{
			if(_trans == null){
				_trans = transform;
			}
			return _trans;
		}
	}
	
	public Vector3 forward{
		get{ return trans.forward; }
		// Re-reading the Euler angles keeps angleH and angleV in step, so Update carries on from
		// this direction.
		set{
			trans.rotation = Quaternion.LookRotation(value);
			angleV = trans.eulerAngles.x;
			angleH = trans.eulerAngles.y;
		}
	}
	
	public Vector3 right{
		get{ return trans.right; }
	}
	
	public Vector3 up{
		get{ return trans.up; }
	}
	
	public float horizontalAngle{
		get{ return angleH; }
	}
	
	public float verticalAngle{
		get{ return angleV; }
	}

	private Transform _playerTrans;
	private Transform playerTrans{
		get{
			return _playerTrans != null ? _playerTrans : _playerTrans = GameObject.FindWithTag("Player").transform;
		}
	}

	// Use this for initialization
	void Start () {
		GameObject player = GameObject.FindWithTag("Player");
		Quaternion playerRotation = player.transform.rotation;
		
		angleH = playerRotation.eulerAngles.y;
		angleV = playerRotation.eulerAngles.x;
	}
	
	// Update is called once per frame
	void Update () {
		// Mouse deltas are scaled by frame time and sensitivity. When rotation is blocked both are
		// zero, but the rotation is still rebuilt from the stored angles below.
		float rawHor = allowRotation ? Input.GetAxis("Mouse X") * Time.deltaTime * horizontalSensitivity : 0;
		float rawVer = allowRotation ? Input.GetAxis("Mouse Y") * Time.deltaTime * verticalSensitivity : 0;
		
		float multiplier = Screen.fullScreen ? fullscreenMultiplier : 1f;
		angleH += rawHor * multiplier;
		// Subtracting makes upward mouse movement lower the X angle, which tilts the view up.
		angleV -= rawVer * multiplier;
		
		// DeltaAngle maps the angle into -180..180 before the clamp, so a stored 350 becomes -10
		// instead of being clamped to 60.
		angleV = Mathf.DeltaAngle(0f, angleV);
		angleV = Mathf.Clamp(angleV, -30, 60);
		
		trans.rotation = Quaternion.Euler(angleV, angleH, 0);
	}

	private void OnDrawGizmosSelected(){
		Gizmos.color = Color.green;
		Transform playerTrans = this.playerTrans;
		GizmosUtils.DrawCircleXZ(playerTrans.position, 5.0f);
		GizmosUtils.DrawCircleXZ(playerTrans.position, 0.1f);
		Vector3 forward = this.forward;
		Vector3 toPos = playerTrans.position + Math.FlattenY(forward).normalized * 5.0f;
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(playerTrans.position, toPos);
		Gizmos.DrawSphere(toPos, 0.1f);
	}
	
}
