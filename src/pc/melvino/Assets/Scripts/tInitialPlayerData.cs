/*
 * Holds inspector-set starting counts of magic expansions, refills, gems and spin tokens, exposed
 * read-only through a static Instance.
 */
using UnityEngine;

public class tInitialPlayerData : MonoBehaviour {

	[SerializeField]
	private int _magicExpansionCount = 5;

	[SerializeField]
	private int _magicRefillCount = 5;

	[SerializeField]
	private int _gemCount = 500;

	[SerializeField]
	private int _spinTokenCount = 1;

	public int MagicExpansionCount {
		get { return _magicExpansionCount; }
	}

	public int MagicRefillCount {
		get { return _magicRefillCount; }
	}

	public int GemCount {
		get { return _gemCount; }
	}

	public int SpinTokenCount {
		get { return _spinTokenCount; }
	}

	private static tInitialPlayerData _instance = null;
	public static tInitialPlayerData Instance {
		get { return _instance; }
	}

	public void Awake () {
		// The first instance to wake becomes Instance; any later one destroys only this component,
		// not its game object.
		if (_instance == null) {
			_instance = this;
		}
		else {
			DestroyObject(this);
		}
	}
}
