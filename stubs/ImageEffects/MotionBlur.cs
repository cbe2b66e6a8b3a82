// Stand-in for Unity's Standard Assets image effect MotionBlur: the game only switches it on and
// off (SupportImageEffects.SetEnabled), so it has no members of its own.
using UnityEngine;

public class MotionBlur : ImageEffectBase
{
}
