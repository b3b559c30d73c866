using UnityEngine;

public class tAbility : MonoBehaviour {
	public enum eType {
		None, // do not use this
		FlameShield,
		Plushkin,	//not supported
		Queen,		//not supported
		King,		//not supported
        Sword
	}

	public static tAbility fCreateAbility(eType abType, GameObject prince) {
		switch(abType) {
		case eType.FlameShield:
			{
				GameObject fireballObject = new GameObject("_fireballRoot");
				tBurstAbility fireball = fireballObject.AddComponent<tBurstAbility>();
				fireball.fConfigure(prince.transform, 5, 120 * 2f, 4, -1, 1f);
				return fireball;
			}
		default:
			Debug.LogWarning("Unsupported ability type: " + abType.ToString());
			break;
		}

		return null;
	}

	/* 
	 * Returns 
	 * True if the button should be handled by the player input controller
	 * False if the button is already captured and no other ability handles button triggers
	 */
	public virtual bool fReceiveButtonInput() { return true; }
}
