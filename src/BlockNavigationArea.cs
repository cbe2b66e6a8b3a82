/*
 * Closes off an area in Start by blocking its navigation polygons and enabling its force fields.
 * Deactivate opens it again, first announcing a cleared wave when the area has walls and notify is
 * set.
 */
using UnityEngine;
using System.Collections;

public class BlockNavigationArea : TriggeredEvent {
	
	public BlockNavMeshPolygon[] blockades;
	public TriggerForceField[] invisibleWalls;
	public ManagedClip clearClip;
	public bool notify = false;
	
	private Notifications _notifications;
	private Notifications notifications{
		get{
			if(_notifications == null){
				_notifications = Hierarchy.GetComponentWithTag<Notifications>();
			}
			return _notifications;
		}
	}
	
	private void Start(){
		Activate();
	}
	
	public override void Activate(){
		foreach(BlockNavMeshPolygon blockade in blockades){
			blockade.Block();
		}
		
		foreach(TriggerForceField fw in invisibleWalls){
			fw.enabled = true;
		}
	}
	
	private IEnumerator Notify(string message){
		yield return notifications.DisplayMessage(false, false, 1f, new string[]{message});
	}
	
	public override void Deactivate (){
		// The sound and message play only for areas with force fields. The ManagedAudio lookup
		// replaces whatever clip clearClip held before.
		if(invisibleWalls.Length > 0 && notify){
			clearClip = ManagedAudio.GetClip("wave_cleared");
			StartCoroutine(Notify("wave_complete"));
			if(clearClip != null){
				clearClip.PlayOnce(transform.position);
			}
		}
		
		foreach(BlockNavMeshPolygon blockade in blockades){
			blockade.Unblock();
		}
		
		foreach(TriggerForceField fw in invisibleWalls){
			fw.Deactivate();
		}
	}
}
