using UnityEngine;

//This is meant to be applied to the level manager
//The level manager can use this base class to determine what phase of the level the player is on
//and to perform level initialization like opening doors, closing doors, etc

//New phases can be created that perform different duties in the level setup while maintaining the concept
//of being the currently running phase
public class ShowResultsPhase : LevelPhase {
    ResultScreen resultScreen;

    public override void Initialize()
    {
        // The result screen is looked up in Initialize, which LevelPhase always runs before
        // OnActivate.
        resultScreen = Hierarchy.GetComponentWithTag<ResultScreen>("ResultScreen");
    }

    public override void OnActivate()
    {
        resultScreen.Enable();
    }
}
