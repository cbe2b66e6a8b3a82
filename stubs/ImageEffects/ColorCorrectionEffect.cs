// Stand-in for Unity's Standard Assets image effect ColorCorrectionEffect: lerp says how far the
// picture is moved from its own colours (0) to the corrected ones (1); the game fades it.
using UnityEngine;

public class ColorCorrectionEffect : ImageEffectBase
{
	public float lerp = 1f;
}
