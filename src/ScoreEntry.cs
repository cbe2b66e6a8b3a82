/*
 * Holds one ranked score with its player; the constructor fixes all three values.
 */
using UnityEngine;

public class ScoreEntry
{
    
    public int rank {get; private set;}
    public int score {get; private set;}
    public Person player {get; private set;}
    
    public ScoreEntry(int rank, int score, Person player)
    {
        this.rank = rank;
        this.score = score;
        this.player = player;
    }
    
}
