/*
 * Shows a short praise effect on the prince. After timer scaled seconds, it spawns collectFx at
 * him and floats a localized, outlined text label up from above his head. It then plays audioClip
 * from that label and destroys its own GameObject.
 */
using UnityEngine;
using JalraRix;

public class tTutorialCustom_Affirmation : MonoBehaviour
{
	public GameObject collectFx;
	public string textLocalizationKey;
	public Color textColor;
	public Color outlineColor;
	public AudioClip audioClip;

	public float timer = 0.25f;
	
	void Start()
	{
	}
	
	void Update()
	{
		timer -= Time.deltaTime;
		if( timer < 0f )
		{
			Instantiate(collectFx, tGame.Instance.Prince.transform.position, tGame.Instance.Prince.transform.rotation);

			FloatingText.TextParams textParams		= new FloatingText.TextParams();

			textParams.text					= Localization.Localize(textLocalizationKey);
			textParams.font					= tGameData.Instance.GetCurrentLanguageFont();
			textParams.startScale			= new Vector3(0.5f, 0.5f, 1f);
			textParams.endScale				= new Vector3(1f, 1f, 1f);
			textParams.duration				= 2f;
			textParams.rotationMin			= new Vector3(0f, 0f, 10f);
			textParams.rotationMax			= new Vector3(0f, 0f, 20f);
			// The text rises from 1 to 1.5 units above the prince over 2 seconds. Meanwhile it
			// fades from alpha 1 to 0 and grows from half to full scale.
			textParams.startPosition		= new Vector3(tGame.Instance.Prince.transform.position.x, tGame.Instance.Prince.transform.position.y + 1f, tGame.Instance.Prince.transform.position.z);
			textParams.endPosition			= new Vector3(tGame.Instance.Prince.transform.position.x, tGame.Instance.Prince.transform.position.y + 1.5f, tGame.Instance.Prince.transform.position.z);
			textParams.easeStyle			= Easing.Style.Linear;
			textParams.startAlpha			= 1f;
			textParams.endAlpha				= 0f;
			textParams.color				= textColor;
			textParams.effectStyle			= UILabel.Effect.Outline;
			textParams.effectColor			= outlineColor;
			textParams.effectDistance		= new Vector2(12f, 12f);
		
			GameObject test					= FloatingText.CreateObject(textParams);

			// The sound plays from the text object rather than from this one, which is destroyed
			// right after.
			AudioSource audioObject			= test.AddComponent<AudioSource>();

			audioObject.clip				= audioClip;

			audioObject.Play();
			
			Destroy(gameObject);
		}
	}
}
