/*
 * Hands out first names at random from a static pool shared by all callers, without repeats until
 * the pool is used up, after which every name becomes available again.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyNames : MonoBehaviour {
	
	private static string[] names = new string[] {
		"Walther", "Karl", "Heinrich", "Wilhelm", "Hans", "Ernst", "Otto", "Paul", "Friedrich", "Hermann", "Maximilian",
		"Reiner", "Gerhard", "Lukas", "Willi", "Max", "Jürgen", "Georg", "Günther", "Horst", "Pluskat", "Joachim", 
		"Fritz", "Scheissmeister", "Schwammkopf"
	};
	
	private static List<string> available;
	private static List<string> taken;
	
	private static bool rename = true;

	public static string GiveName ( GameObject go ) {
		if ( rename == false ) {
			return go.name;
		}
		if ( available == null ) {
			available = new List<string>();
			foreach ( string n in names ) {
				available.Add(n);
			}
		}
		if ( taken == null ) {
			taken = new List<string>();
		}
		
		string returnThis = available.PickRandom();
		available.Remove(returnThis);
		taken.Add(returnThis);
		
		// After 25 names the pool refills, so the 26th call can repeat any name. taken is emptied
		// through the copy in del because removing from a list while enumerating it with foreach
		// throws.
		if ( available.Count == 0 ) {
			foreach ( string n in taken ) {
				available.Add(n);
			}
			del.Clear();
			foreach ( string n in taken ) {
				del.Add(n);
			}
			foreach ( string n in del){
				taken.Remove(n);
			}
		}
		
		return returnThis;
	}
	private static List<string> del = new List<string>();
}
