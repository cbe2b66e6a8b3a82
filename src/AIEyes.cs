/*
 * Gives an AI its sight: after level initialization it subscribes to the VisibilitySystem. When
 * another Eyes enters view it retargets the AI, notifies the registered Targeters, and moves
 * attacker registration from the old target to the new one. Only the first target acquired is
 * broadcast through the AICommunicator; targets received by transmission go straight to
 * retargeting without being broadcast again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("AI/AIEyes")]
public class AIEyes : EyesBase {
	VisibilitySystem visi;
	AICommunicator comm;

	AIObject _ai;
	AIObject ai {
		get {
			if(_ai == null) {
				_ai = GetComponent<AIObject>();
			}
			return _ai;
		}
	}
	
	IEnumerator Start() {
		yield return LevelInitialization.WaitUntilReady();
		visi = VisibilitySystem.instance;
		visi.SubscribeWatcher(this);
		comm = GetComponent<AICommunicator>();
	}
	
	void OnDeath() {
		
	}
	void OnSafeDestroy() {
		visi.UnsubscribeWatcher(this);
	}





	List<Targeter> listeners = new List<Targeter>();
	public void RegisterTargeter(Targeter t) {
		listeners.Add(t);
	}

	public void OnEnterNewView(Eyes other) {
		OnEnterView(other);
	}
	public override void OnEnterView(Eyes other) {
		// Must be read before EnterView, which sets a target and would make this check false
		// afterwards.
		bool firstTarget = ai.currentTargetEyes == null;
		
		EnterView(other);
		if(firstTarget) {
			comm.TransmitVisual(other);
		}
	}

	void EnterView(Eyes other) {
		SwitchToTarget(other);
	}

	public void SwitchToTarget(Eyes other) {
		if(ai.currentTarget != null) {
			// The old target gets UnregisterAttacker before the switch; DontRequireReceiver lets
			// targets without that method ignore the message.
			ai.currentTarget.SendMessage("UnregisterAttacker", ai, SendMessageOptions.DontRequireReceiver);
		}
		
		base.OnEnterView(other);
		
		foreach(Targeter t in listeners) {
			t.OnTargetAcquired(other);
		}
		
		// Sent to ai.currentTarget without a null check, so the base OnEnterView call above has to
		// leave a target set.
		ai.currentTarget.SendMessage("RegisterAttacker", ai, SendMessageOptions.DontRequireReceiver);
	}

	public void ReceiveTransmission(Transmission transmission) {
		VisualTransmission t = (VisualTransmission)transmission;
		EnterView(t.other);
	}

	public override void OnExitView(Eyes other) {
		base.OnExitView(other);
		Debug.Log("Ik zie je niet meer...");
	}
}
