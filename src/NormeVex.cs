using System;
using UnityEngine;

// bezier class
internal class Bez2D {
	float A, B, C, D;
	float E, F, G, H;
	public static float bezierLengthPrecision = 100;
	public static int refinementIterations = 5;
	public static float veryLargeNumber = (float)1e7;
	/// <summary>
	/// With only the control points given, the curve runs from (0,0) to (1,1), which is the form
	/// used for easing over a normalised range.
	/// </summary>
	public Bez2D (Vector2 controlPoint1, Vector2 controlPoint2) {
		Init (new Vector2 (0,0), new Vector2 (1,1), controlPoint1, controlPoint2);
	}
	public Bez2D (Vector2 start, Vector2 end, Vector2 controlPoint1, Vector2 controlPoint2) {
		Init (start, end, controlPoint1, controlPoint2);
	}
	void Init (Vector2 start, Vector2 end,Vector2 controlPoint1, Vector2 controlPoint2) {
		float x0 = start.x,
		x1 = end.x,
		cx0 = controlPoint1.x,
		cy0 = controlPoint1.y,
		cx1 = controlPoint2.x,
		cy1 = controlPoint2.y,
		y0 = start.y,
		y1 = end.y;
		
		// These are the power-basis coefficients of a cubic Bezier, x(t)=At³+Bt²+Ct+D and likewise
		// E..H for y, derived from the four points.
		A = x1 - 3f * cx1 + 3f * cx0 - x0;
		B = 3f * cx1 - 6f * cx0 + 3f * x0;
		C = 3f * cx0 - 3f * x0;
		D = x0;
		E = y1 - 3f * cy1 + 3f * cy0 - y0;
		F = 3f * cy1 - 6f * cy0 + 3f * y0;
		G = 3f * cy0 - 3f * y0;
		H = y0;
}
	// finds our current value given x
	public float BezierFunction(float x) {
		// Newton's method solves x(t)=x for t, starting from t=x, for a fixed number of
		// iterations; the result is then converted to y.
		float t = x;
		for (int i = 0; i < refinementIterations; ++i) {
			float xAtT = xFromT (t);
			float slope = slopeFromT (t);
			// The slope is clamped to keep the step finite where dx/dt is zero and 1/dx/dt would
			// be infinite.
			slope = Mathf.Clamp (slope,-veryLargeNumber, veryLargeNumber);
			t -= (xAtT - x) * slope;
			// t is clamped to [0,1] so the iteration cannot leave the curve segment.
			t = Mathf.Clamp (t, 0, 1);
		}
		return yFromT (t);
	}
	public float slopeFromT (float t) {
		// This gives dt/dx, the reciprocal of the x derivative 3At²+2Bt+C, not the curve's dy/dx.
		return 1.0f / (3.0f * A * t * t + 2.0f * B * t + C);
	}
	// finds x at t which is parameterized bezier
	public float xFromT (float t) {
		return A * (t * t * t) + B * (t * t) + C * t + D;
	}
	// finds y at t which is parameterized bezier
	public float yFromT (float t) {
		return E * (t * t * t) + F * (t * t) + G * t + H;
    }
}
// a similar helper class. Manages bezier and readers things out and in from it
public class EasingFunction {
	/// <summary>
	/// These are shared immutable instances, so every caller reuses the same curve.
	/// </summary>
	public static readonly EasingFunction easeOut = new EasingFunction (new Vector2 (0.4f, 0.9f), new Vector2 (0.5f, 0.9f));
	public static readonly EasingFunction easeIn = new EasingFunction (new Vector2 (0.9f, 0.4f), new Vector2 (0.9f, 0.5f));
	public static readonly EasingFunction easeInOut = new EasingFunction (new Vector2 (0.42f, 0), new Vector2 (0.58f, 1));
	public static readonly EasingFunction easeInOutMild = new EasingFunction (new Vector2 (0.1f, 0), new Vector2 (0.9f, 1));
	
	Bez2D curve;
	public EasingFunction (Vector2 control1, Vector2 control2) {
		curve = new Bez2D (control1, control2);
	}
	public float Ease (float val) {
		return curve.BezierFunction (val);
	}
	// static factory
	public static EasingFunction Create (EasingType type) {
		switch (type) {
		case EasingType.easeIn:
			return EasingFunction.easeIn;
		case EasingType.easeOut:
			return EasingFunction.easeOut;
		case EasingType.easeInOut:
			return EasingFunction.easeInOut;
		case EasingType.easeInOutMild:
			return EasingFunction.easeInOutMild;
		default:
			// Returns null for an unhandled EasingType value, so callers must check before calling
			// Ease.
			return null;
		}
	}
}
// a little piece of data about rotations, including two types: align to the center, and
// place in the corner, and rotate about the top left to the angle
[Serializable]
public class RotationSettings {
	public float angle = 0;
	public PivotType type = PivotType.fixedAlign;
	/// <summary>
	/// The pivot is a fraction of the size, so (.5,.5) is the center.
	/// </summary>
	public Vector2 pivot = new Vector2 (.5f, .5f);
}
