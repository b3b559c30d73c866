// Stand-in for Unity's LayerMask (UnityEngine): a layer bit mask; layer names are numbered on first use from 8 up.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] sNames = new string[32];
		int mMask;

		static LayerMask()
		{
			sNames[0] = "Default";
			sNames[1] = "TransparentFX";
			sNames[2] = "Ignore Raycast";
			sNames[4] = "Water";
		}

		public int value { get { return mMask; } set { mMask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.mMask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.mMask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			lock (sNames)
			{
				for (int i = 0; i < 32; i++) if (sNames[i] == layerName) return i;
				if (string.IsNullOrEmpty(layerName)) return -1;
				for (int i = 8; i < 32; i++) if (sNames[i] == null) { sNames[i] = layerName; return i; }
				return -1;
			}
		}
	}
}
