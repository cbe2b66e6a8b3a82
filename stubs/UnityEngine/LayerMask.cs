// Stand-in for the Unity engine: LayerMask, a bit mask of layers, with the project's layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		// The built-in layers and, from 8 up, the project's user layers: those the game's code names,
		// then those of the heroes, the enemies and their melee weapons.
		static readonly string[] names = new string[32];

		static LayerMask()
		{
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[8] = "Surface";
			names[9] = "Obstacle";
			names[10] = "CameraOccluder";
			names[11] = "Trigger";
			names[12] = "BuildingLighting";
			names[13] = "InvisiWallAndRefraction";
			names[14] = "Player";
			names[15] = "Enemy";
			names[16] = "PlayerWeapon";
			names[17] = "EnemyWeapon";
		}

		int m_Mask;

		public int value { get { return m_Mask; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		/// The layer number of a layer name, or -1 when there is no such layer.
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < names.Length; i++)
				if (names[i] != null && names[i] == layerName) return i;
			return -1;
		}
	}
}
