/*
 * Message payloads passed between AICommunicators. The base holds the broadcaster and the list of
 * communicators that have already handled the message. The two subclasses carry a noise or the
 * seen Eyes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Transmission 
{
    public float broadcastRange;
    public int channel = -1;
    public AICommunicator broadcaster;
    public List<AICommunicator> recipients = new List<AICommunicator>();

    /// <summary>
    /// Ignores duplicates, so each communicator appears once.
    /// </summary>
    public void AddRecipient(AICommunicator recipient)
    {
        if (recipients.Contains(recipient))
        {
            return;
        }

        recipients.Add(recipient);
    }

}

public class NoiseTransmission : Transmission
{
    public Noises.Noise noise;

    public NoiseTransmission(AICommunicator broadcaster, Noises.Noise noise, float broadcastRange)
    {
        this.broadcaster = broadcaster;
        this.noise = noise;
        this.broadcastRange = broadcastRange;

        // Listing the broadcaster up front means its own rebroadcast loop rejects it at once.
        AddRecipient(broadcaster);
    }	
}

public class VisualTransmission : Transmission
{
    public Eyes other;

    public VisualTransmission(AICommunicator broadcaster, Eyes other, float broadcastRange)
    {
        this.broadcaster = broadcaster;
        this.other = other;
        this.broadcastRange = broadcastRange;

        AddRecipient(broadcaster);
    }
}
