using UnityEngine;

/// <summary>
/// Shows a number of gems awarded to the player.
/// </summary>
public class tGemWorldAward : tWorldAward
{
	[SerializeField]
	private UILabel mNumberLabel;
	
	private void Start()
	{
		if(ItemId != "gem")
		{
			Debug.LogError("tGemWorldAward - Item type is not a gem, [" + ItemId + "].");
			return;
		}
		
		if(mNumberLabel != null)
		{
			mNumberLabel.text = string.Format("+{0}", Number.ToString());
			Destroy(mNumberLabel.GetComponent<UILocalize>());
		}
	}

	public void fEnd()
	{
		Destroy(gameObject);
	}
}
