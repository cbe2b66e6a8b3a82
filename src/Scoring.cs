/*
 * Keeps the run's score and the player's and companion's shot accuracy, driven by global attack,
 * hit and death events. Awake builds a lookup from the inspector list of enemy types to points and
 * subscribes the three handlers, which OnDestroy removes. Each handler pushes the current totals
 * to the HUD found by tag.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class Scoring : MonoBehaviour {

	public int playerDeathPenalty = 500;
	
	[System.Serializable]
	public class EnemyToScore {
		public CharacterStatus.CharacterType characterType = CharacterStatus.CharacterType.EnemyMelee;
		public int score = 150;
	
	}
	
	public List<EnemyToScore> scorePerEnemy = new List<EnemyToScore>();
	
	private Dictionary<CharacterStatus.CharacterType,int> scoresPerEnemy;
	
	private int playerShots	= 0;
	private int playerHits = 0;
	
	private int companionShots	= 0;
	private int companionHits = 0;
	
	
	/// <summary>
	/// Before any shot, accuracy reads 1.0; 3 hits from 4 shots give 0.75.
	/// </summary>
	public float playerAccuracy {
		get {
			if(playerShots == 0) {
				return 1.0f;
			}
			return ((float)playerHits)/((float)playerShots);
		}
	}
	
	public float companionAccuracy {
		get {
			if(companionShots == 0) {
				return 1.0f;
			}
			return ((float)companionHits)/((float)companionShots);
		}
	}
	
	private int _score = 0;
	
	public int score {
		get {
			return _score;
		}
		// The score floors at zero: 300 minus the 500 death penalty stores 0, not -200.
		private set {
			_score = value;
			if(_score < 0) {
				_score = 0;
			}
		}
	}
	
	private HUD hud;
	
	void Awake () {
		scoresPerEnemy = new Dictionary<CharacterStatus.CharacterType, int>();
		foreach(EnemyToScore entry in scorePerEnemy) {
			// Dictionary.Add throws on a duplicate key, so each character type may appear only
			// once in scorePerEnemy.
			scoresPerEnemy.Add(entry.characterType,entry.score);
		}
		EventHandler.onCharacterDidAttack 	+= this.CharacterDidAttack;
		EventHandler.onCharacterHit			+= this.CharacterHit;
		EventHandler.onCharacterDied 		+= this.CharacterDied;
		hud 								= Hierarchy.GetComponentWithTag<HUD>("HUD");
	}
	
	void OnDestroy () {
		EventHandler.onCharacterDidAttack 	-= this.CharacterDidAttack;
		EventHandler.onCharacterHit			-= this.CharacterHit;
		EventHandler.onCharacterDied 		-= this.CharacterDied;
	}
	
	IEnumerator Start () {
		yield return null;
		hud.UpdateScore(score);
		hud.UpdateAccuracy(playerAccuracy);
	}
	
	public void CharacterDidAttack (InteractorType attacker, WeaponType weaponType, float timeStamp) {
		if(attacker == InteractorType.player) {
			playerShots++;
		} else if(attacker == InteractorType.companion) {
			companionShots++;
		}
		
		// The score does not change here, but the HUD gets it along with the new accuracy.
		hud.UpdateScore(score);
		hud.UpdateAccuracy(playerAccuracy);
	}
	
	public void CharacterHit (InteractorType attacker, InteractorType receiver, WeaponType weaponType, float timeStamp) {
		// Only player and companion attackers are counted; enemy hits leave both accuracies
		// unchanged.
		if(attacker == InteractorType.player) {
			playerHits++;
		} else if(attacker == InteractorType.companion) {
			companionHits++;
		}
		
		hud.UpdateScore(score);
		hud.UpdateAccuracy(playerAccuracy);
	}
	
	/// <summary>
	/// Kill points are added when the deceased is an enemy; hero deaths subtract the penalty.
	/// </summary>
	public void CharacterDied (InteractorType deceased, CharacterStatus.CharacterType deceasedType, float timeStamp) {
		if(deceased == InteractorType.enemy) {
			score += GetScoreForEnemy(deceasedType);
		}
		if(deceased == InteractorType.player || deceased == InteractorType.companion) {
			score -= playerDeathPenalty;
		}
		
		hud.UpdateScore(score);
	}
	
	private int GetScoreForEnemy (CharacterStatus.CharacterType characterType) {
		
		// An enemy type missing from the list is worth 0 points.
		if(scoresPerEnemy.ContainsKey(characterType)) {
			return scoresPerEnemy[characterType];
		}
		return 0;
	}
}
