/*
 * Relays what an AI saw or heard to nearby AIs through the shared CommunicationSystem.
 * TransmitNoise or TransmitVisual builds a transmission and hands it to every subscriber. Each
 * receiver checks the channel, the recipient list and the distance, then adds itself to the
 * recipients. It then rebroadcasts with itself as relayer and finally passes the message to its
 * eyes or ears. The growing recipient list is what ends the chain of relays.
 */
using System;
using UnityEngine;


public class AICommunicator : MonoBehaviour
{
	public int commChannel = -1;
	
	public AIEyes eyes;
	public AIEars ears;
	
	public float broadcastRange = 8;
	public float maximumResponseDistance = 50;
	
	public bool debugTraffic = false;
	
	/// <summary>
	/// Two squared-distance tests: the relayer must be within this AI's own broadcastRange, and the
	/// original broadcaster within maximumResponseDistance. With 8 and 50, a relayer 7 away gives
	/// 49 &lt; 64 and a broadcaster 40 away gives 1600 &lt; 2500, so it is accepted; a relayer
	/// exactly 8 away fails the strict test.
	/// </summary>
	private bool WithinRange(Transmission transmission, AICommunicator relayer)
	{
		if (transmission.broadcaster == null || transmission.broadcaster.transform == null)
		{
			return false;
		}
		
		//within transmission distance
		Vector3 relayerPosition = relayer.transform.position;
		
		float mag = Vector3.SqrMagnitude(transform.position - relayerPosition);
		float bRange = broadcastRange * broadcastRange;
		if (mag < bRange)
		{
			if (debugTraffic) Debug.Log(this.gameObject.name 
					+ " was told by " + relayer.gameObject.name + " that " + transmission.broadcaster.gameObject.name + " heard or saw something!");
			
			Vector3 broadcasterPosition = transmission.broadcaster.transform.position;
			
			mag = Vector3.SqrMagnitude(transform.position - broadcasterPosition);
			float oRange = maximumResponseDistance * maximumResponseDistance;
			if (mag < oRange)
			{
				if (debugTraffic) Debug.Log(this.gameObject.name + " is close enough to " 
				                            + transmission.broadcaster.gameObject.name + " to actually respond!");
				return true;
			}
			else
			{
				if (debugTraffic) Debug.Log(this.gameObject.name + " is too far away from " 
					+ transmission.broadcaster.gameObject.name + " to actually respond... Ignoring transmission.");
				return false;
			}
		}
		
		return false;
	}
	
	private bool CanReceive(Transmission transmission, AICommunicator relayer)
	{
		// A relayer on channel -1 reaches every listener; any other channel reaches only listeners
		// with the same commChannel.
		if (relayer.commChannel != -1 && relayer.commChannel != commChannel)
		{
			Debug.Log("Message was transmitted on channel " + relayer.commChannel + ", so " + name + " cannot receive it!");
			return false;
		}
		
		//dont do anything if we are the broadcaster
		if (transmission.broadcaster == this)
		{
			return false;
		}
		
		//dont do anything if we're in the recipient list
		if (transmission.recipients.Contains(this))
		{
			return false;
		}
		
		//don't do anything if we're out of range
		if (!WithinRange(transmission, relayer))
		{
			return false;
		}
		
		return true;
	}
	
	
		
	void Start()
	{
		// Requires CommunicationSystem.instance, which that class sets in its Awake.
		CommunicationSystem.instance.SubscribeListener(this);
	}
		
	#region Transmission
	public void TransmitNoise(Noises.Noise noise)
	{
		NoiseTransmission transmission = new NoiseTransmission(this, noise, broadcastRange);
		
		CommunicationSystem.instance.Transmit(transmission, this);
	}
	
	public void TransmitVisual(Eyes other)
	{
		VisualTransmission transmission = new VisualTransmission(this, other, broadcastRange);
		
		CommunicationSystem.instance.Transmit(transmission, this);
	}
	#endregion
	
	#region Receive
	public void ReceiveTransmission(Transmission transmission, AICommunicator relayer)
	{
		if (!CanReceive(transmission, relayer))
		{
			return;
		}
		
		// Registering before rebroadcasting keeps the nested Transmit calls from reaching this AI
		// again and looping. Every other listener handles the relayed message before this AI's
		// eyes or ears see it.
		transmission.AddRecipient(this);
		
		//send the transmission to our subscribers
		CommunicationSystem.instance.Transmit(transmission, this);
		
		if (transmission is VisualTransmission)
		{
			eyes.ReceiveTransmission(transmission);
		}
		else
		if (transmission is NoiseTransmission)
		{	
			ears.ReceiveTransmission(transmission);
		}
	}
	#endregion
	
	#region Other required Event Functions
	
	void OnSafeDestroy()
	{
		CommunicationSystem.instance.UnsubscribeListener(this);
	}
	#endregion
	
	#region Gizmos
	void OnDrawGizmos()
	{
		GizmosUtils.DrawDashedCircleXZ(transform.position, broadcastRange);
	}
	#endregion
}
