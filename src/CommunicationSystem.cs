/*
 * A single shared registry that fans every transmission out to all subscribed AICommunicators,
 * each of which may relay it back through Transmit.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommunicationSystem : MonoBehaviour
{   
	public static CommunicationSystem instance;
			
	private List<AICommunicator> communicators = new List<AICommunicator>();
	
	void Awake()
	{
		// Set in Awake so AICommunicator.Start finds it; the last instance to wake wins.
		instance = this;
	}
	
	public void SubscribeListener(AICommunicator communicator)
	{	
		communicators.Add(communicator);			
	}
	
	public void UnsubscribeListener(AICommunicator communicator)
	{
		communicators.Remove(communicator);
	}
	
	public void Transmit(Transmission transmission, AICommunicator relayer)
	{
		foreach (AICommunicator communicator in communicators)
		{
			communicator.ReceiveTransmission(transmission, relayer);
		}
	}
}
