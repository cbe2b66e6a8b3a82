using UnityEngine;

/// <summary>
/// Conversions between layer names, layer numbers and layer masks.
/// </summary>
public static class Physical {

	/// <summary>
	/// The mask holding only the named layer; empty for an unknown name.
	/// </summary>
	public static LayerMask GetLayer(string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		return layer < 0 ? 0 : 1 << layer;
	}

	/// <summary>
	/// Whether the mask includes the named layer.
	/// </summary>
	public static bool ContainsLayer(int mask, string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		return layer >= 0 && (mask & (1 << layer)) != 0;
	}

	/// <summary>
	/// The number of the lowest layer in the mask (0 for an empty mask).
	/// </summary>
	public static int ToLayerNumber(LayerMask mask)
	{
		int bits = mask.value;
		for (int layer = 0; layer < 32; layer++)
		{
			if ((bits & (1 << layer)) != 0)
			{
				return layer;
			}
		}
		return 0;
	}
}
