/*
 * Tracks the surface under a character from its controller collisions, reporting notgrounded while
 * the character is airborne.
 */
using UnityEngine;

public class PlayerGetSurfaceTag : SurfaceTagGetter {

	Character player;

	void Awake()
	{
		player = Hierarchy.GetComponentInParents<Character>( transform );
	}

	void Update()
	{
		if( !player.grounded ) _currentSurfaceTag = "notgrounded";
	}

	void OnControllerColliderHit( ControllerColliderHit hit )
	{
		if( !player.grounded ) {
			_currentSurfaceTag = "notgrounded";
			return;
		}

		var hitTag = hit.gameObject.tag;
		// The first listed tag equal to the touched object's tag wins; if none match, the default
		// applies.
		foreach( var tag in surfaceTags )
			if( tag == hitTag ) { _currentSurfaceTag = tag; return; }
		
		_currentSurfaceTag = defaultSurfaceTag;
	}

}
