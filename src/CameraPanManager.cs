using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraPanManager : MonoBehaviour
{
    [Serializable]
    public class SequenceForRound
    {
        public CameraPanSequence panSequence;
        public int roundNumber = 1;
    }

    public List<SequenceForRound> introSequences = new List<SequenceForRound>(3);

    /// <summary>
    /// Returns the first entry for the round, and falls back to the first entry if none matches. An
    /// empty list throws ArgumentOutOfRangeException.
    /// </summary>
    public CameraPanSequence GetPanSequenceFor(int round)
    {
        foreach (SequenceForRound seq in introSequences)
        {
            if (seq.roundNumber == round)
            {
                return seq.panSequence;
            }
        }

        return introSequences[0].panSequence;
    }
}
