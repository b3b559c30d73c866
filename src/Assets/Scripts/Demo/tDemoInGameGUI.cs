/*
 * Draws the in-game HUD with Unity's immediate-mode GUI and runs the player-triggered abilities
 * that go with it. OnGUI picks a skin by screen height and sends each GUI pass to the routine for
 * the current mode: in-game, cinema or fail. Other scripts drive it through public calls such as
 * fStartCinema/fEndCinema, fPlayDialog, fWin/fFail and fEnablePinballStartButton, and it reports
 * back through its C# events and through tMessenger broadcasts such as "equip_sword" and
 * "ownsAbility". The Plushkin and Queen abilities run as coroutines. Each coroutine holds its HUD
 * button disabled through an in-use flag until its cooldown ends. The dialog queue is a shared
 * list whose first entry is the line being shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using nMessenger;
using UnityEngine;
public class tDemoInGameGUI : tDemoGUI {
	/// <summary>
	/// Paused and win modes have no case in OnGUI, so nothing from this class is drawn while in
	/// them.
	/// </summary>
	private enum tMode { cInGame, cCinema, cPaused, cFail, cWin }

	/// <summary>
	/// Invoked when game is paused.
	/// </summary>
	public event EventHandler<EventArgs> OnGamePaused;
	
	/// <summary>
	/// Invoked when game is unpaused.
	/// </summary>
	public event EventHandler<EventArgs> OnGameUnpaused;
	
	/// <summary>
	/// Invoked when the player begins pressing the left button
	/// in a "pinball" level.
	/// </summary>
	public event EventHandler<EventArgs> OnPinballLeft;
	
	/// <summary>
	/// Invoked when the player begins pressing the right button
	/// in a "pinball" level.
	/// </summary>
	public event EventHandler<EventArgs> OnPinballRight;
	
	/// <summary>
	/// Invoked when the player stops pressing the left button
	/// in a "pinball" level.
	/// </summary>
	public event EventHandler<EventArgs> OnPinballLeftReleased;
	
	/// <summary>
	/// Invoked when the player stops pressing the right button
	/// in a "pinball" level.
	/// </summary>
	public event EventHandler<EventArgs> OnPinballRightReleased;
	
	/// <summary>
	/// Invoked when the player presses the start button
	/// in a "pinball" level.
	/// </summary>
	public event EventHandler<EventArgs> OnPinballStartButtonPressed;
	
	/// <summary>
	/// Chooses which routine OnGUI runs. Start sets it to in-game, and the pause, cinema, win and
	/// fail methods change it.
	/// </summary>
	private tMode mode;
	public GUISkin skin;
	public GUISkin skinIpad;
	public Texture2D whiteTexture;
	public Texture2D edgeTexture;
	public AudioClip sfxAffirm;
	public AudioClip sfxDeny;
	public AudioClip sfxPause;
	public AudioClip sfxPlay;
	public AudioClip sfxAbilityDrop;
	public AudioClip sfxAbilityReclaim;
	public AudioClip sfxWeaponSelect;
	public AudioClip sfxWeaponDeselect;
	public AudioClip plushkinBabble1;
	public AudioClip musicStingLevelFail;
	public AudioClip musicStingLevelEnd;
	public AudioSource plushkinAudioSource;
	public Texture2D headPlushkin;
	public Texture2D hintArrowTexture;
	public Texture2D hintGloveTexture;
	public Texture2D cinemaBorder;
	public GameObject plushkinAbilityPrefab;
	public GameObject queenAbilityPrefab;
	/// <summary>
	/// Backing field for princeHasSword. Start clears it directly, which skips the "ownsAbility"
	/// broadcast that the property setter sends.
	/// </summary>
	public bool mPrinceHasSword = true;
	public bool princeSwordAutoEquip = false;
	public bool showPinballGUI = false;
	public bool mShowPlushkinAbility = false;
	public bool mShowQueenAbility = false;
	public bool mShowKingAbility = false;
	public float plushkinAbilityDuration = 5.0f;
	public float plushkinAbilityCooldown = 3.0f;
	public float queenAbilityDuration = 2.0f;
	public float queenAbilityCooldown = 3.0f;
	public float queenAbilityMaxDistance = 9.0f;
	public float timeBetweenCoins = 15.0f;
	public GameObject testUILoader;
	private bool dialogPlaying = false;
	private float dialogTimer = 0.0f;
	private float dialogDisplayTime = 3.0f;
	private float dialogFaceAngle = 0.0f;
	private bool dialogFaceAngleIncreasing = true;
	private bool dialogFadeInPlushkin = true;
	private Color dialogDisplayColor;
	/// <summary>
	/// Queue of dialog lines. Index 0 is the line on screen, and the lines after it wait their
	/// turn.
	/// </summary>
	private List<string> dialogList = new List<string>();
	private Texture2D currentDialogHead;
	private string dialogToDisplay = String.Empty;
	private bool startPlushkinBabble = true;
	private bool plushkinAudioPaused = false;
	private AudioSource music;
	private GameObject musicObject;
	private AudioSource playingMusicObject;
	/// <summary>
	/// Kept in step with pausedAudioSourceVolumes, so index i in one list matches index i in the
	/// other. Filled when the game pauses and used to restore volumes when it resumes.
	/// </summary>
	private List<AudioSource> pausedAudioSources = new List<AudioSource>();
	private List<float> pausedAudioSourceVolumes = new List<float>();
	private string levelToLoad = String.Empty;
	private bool failFirstTime = false;
	private bool failDisplayFirstTime = false;
	private float failAlpha = 0.0f;
	private bool princeSwordEquipped = false;
	private float pinballAlpha = 0.0f;
	private bool showPinballStartButton = false;
	private bool haltPlayerTimer = false;
	/// <summary>
	/// Counts up in fixed steps and stops at 5940 seconds, so the minutes field stays at two digits
	/// (99:00.00).
	/// </summary>
	private float playerTimer = 0.0f;
	private tHintArrow[] hintArrows;
	private float hintArrowLerp = 0.0f;
	private float cinemaLerp = 0.0f;
	private bool cinemaStarting = false;
	private bool cinemaEnding = false;
	private bool cinemaPlaying = false;
	private GUIStyle centeredYellow;
	private bool plushkinAbilityInUse = false;
	/// <summary>
	/// The first use instantiates the prefab, and later uses move and reactivate that same
	/// instance.
	/// </summary>
	private bool plushkinAbilityUsedOnce = false;
	private GameObject plushkinAbilityInstance;
	private float plushkinTimer = 0.0f;
	private bool plushkinAbilityGrabbed = false;
	private bool queenAbilityInUse = false;
	/// <summary>
	/// True during the Queen cooldown. It lets the sword button show again even though
	/// queenAbilityInUse is still set.
	/// </summary>
	private bool queenAbilityWaitingForCooldown = false;
	private bool queenAbilityUsedOnce = false;
	private GameObject queenAbilityInstance;
	private bool queenAbilityPopped= false;
	private Vector3 queenAbilityOrigin;
	/// <summary>
	/// Remembers whether the sword was equipped when the bubble took the prince, so EndQueenBubble
	/// can equip it again.
	/// </summary>
	private bool queenPrinceHadSwordEquipped = false;
	private tCameraController mCameraController;
	private tPlayerController princePlayerController;
	private tPrinceLogic mPrinceLogic;
	private float startFadeLerp = 0.0f;
	private GameObject mainUIRoot;


	/// <summary>
	/// Gets or sets whether the prince has the sword. Setting this to true will
	/// award the player with the sword ability.
	/// </summary>
	/// <value>
	/// <c>true</c> if the player wants Prince to have the sword; otherwise, <c>false</c>.
	/// </value>
	public bool princeHasSword {
		get { return mPrinceHasSword; }
		// The setter broadcasts ownership through fSetPrinceHasSword instead of only storing the
		// flag.
		set { fSetPrinceHasSword(value); }
	}

	/// <summary>
	/// Gets or sets whether the plushkin ability should show in the HUD. Setting this
	/// to true will award the player with the plushkin ability.
	/// </summary>
	/// <value>
	/// <c>true</c> if the player wants the plushkin ability to show; otherwise, <c>false</c>.
	/// </value>
	public bool showPlushkinAbility {
		get { return mShowPlushkinAbility; }
		// Assigning this only sends the "ownsAbility" message through fSetPlushkinAbility. Reads
		// return mShowPlushkinAbility.
		set { fSetPlushkinAbility(value); }
	}

	/// <summary>
	/// Gets or sets whether the queen ability should show in the HUD. Setting this
	/// to true will award the player with the queen ability.
	/// </summary>
	/// <value>
	/// <c>true</c> if the player wants the queen ability to show; otherwise, <c>false</c>.
	/// </value>
	public bool showQueenAbility {
		get { return mShowQueenAbility; }
		set { fSetQueenAbility(value); }
	}

	/// <summary>
	/// Gets or sets whether the king ability should show in the HUD. Setting this
	/// to true will award the player with the king ability.
	/// </summary>
	/// <value>
	/// <c>true</c> if the player wants the king ability to show; otherwise, <c>false</c>.
	/// </value>
	public bool showKingAbility {
		get { return mShowKingAbility; }
		set { fSetKingAbility(value); }
	}

	protected override void Start() {
		base.Start();
		// If the scene has no object tagged MainUIRoot, the test UI loader is turned on in its
		// place.
		mainUIRoot = GameObject.FindGameObjectWithTag("MainUIRoot");
		if(mainUIRoot == null)
			testUILoader.SetActive(true);
		// Adds an AudioSource when the object has none. It ignores the listener volume, so the
		// master volume does not change it.
		if(audio == null) {
			gameObject.AddComponent<AudioSource>();
			audio.ignoreListenerVolume = true;
		}

		#region Set Equipment For Scene
		// Clear the sword and grant abilities as the level requires.
		mPrinceHasSword = false;

		// Tweak voice pitch.
		if(tGame.Instance.SceneName == "4_1") {
			// Scene 4_1 uses a lower pitch at full volume. fSetDialogFace may change the pitch
			// again later for each speaker.
			plushkinAudioSource.pitch = 0.85f; // Sidney has a deeper voice.
			plushkinAudioSource.volume = 1f;
			} else {
				plushkinAudioSource.pitch = 1.375f; 
				plushkinAudioSource.volume = (0.5f);
				}

		// Give abilities
		string scene = tGame.Instance.SceneName;
		// A Contains check also matches secret scenes. For example, "3_2_secret" contains "2_",
		// which is why the special case below turns the ability off again.
		if((scene.Contains("2_")) ||
			 (scene.Contains("1_1_secret")) || 
			 (scene.Contains("1_2_secret"))) {
		showPlushkinAbility = true;
		}

		// These scenes grant the Queen ability and the Plushkin ability together. Each assignment
		// goes through a property setter and sends an "ownsAbility" message.
		if((scene == "2_10") || (scene == "2_11") || (scene == "2_12") || 
			 (scene == "2_13") || (scene == "2_14") || (scene == "2_15") ||
			 (scene == "2_1_secret") || (scene == "2_2_secret") || (scene == "3_11") ||
			 (scene == "4_1")) {
			showQueenAbility = true;
			showPlushkinAbility = true;
			}

		// Making special cases
		if(scene == "3_2_secret") {
			// Runs after the grants above, so its false message is the last one sent for this
			// scene.
			showPlushkinAbility = false;
		}
		
		#endregion
		princePlayerController = FindObjectOfType(typeof(tPlayerController)) as tPlayerController;
		mPrinceLogic = tGame.Instance.Prince;
		// Cached once here, so hint arrows created later in the scene are never drawn.
		hintArrows = FindObjectsOfType(typeof(tHintArrow)) as tHintArrow[];

		#region SetPlayerCamera
		if(mCameraController == null) {
			tCameraController newCameraController =
				FindObjectOfType(typeof(tCameraController)) as tCameraController;
			if(newCameraController != null) {
				mCameraController = newCameraController;
				}
			else {
				Debug.Log("tDemoInGameGUI::Start( ) - Camera controller could not be found in scene!");
				}
			}
		#endregion

		mode = tDemoInGameGUI.tMode.cInGame;
		}
	protected override void OnDestroy() {
		base.OnDestroy();
		}
	public void OnGUI() {
		// Screens taller than 1000 pixels use the iPad skin, and all others use the default skin.
		if(Screen.height > 1000) {
			GUI.skin = skinIpad;
		}
		else {
			GUI.skin = skin;
			}
		switch(mode) {
			case tMode.cInGame:	
				fDoInGameMenu(); 
				break;

			case tMode.cCinema: fDoCinema(); break;
			case tMode.cFail: fDoFailMenu(); break;
			}
		}
	/// <summary>
	/// Draws a black overlay whose alpha goes from 1 to 0 over about one second. It advances only
	/// on calls where startFadeLerp is below 1, so it must be called once per GUI pass.
	/// </summary>
	public void fStartFadeIn() {
		if(startFadeLerp < 1f) {
			GUI.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, startFadeLerp));
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, 
				Screen.height), mBlackoutTexture);
			startFadeLerp += Time.deltaTime * 1f;
			}
		}
	public void FixedUpdate() {
		if(!haltPlayerTimer) {
			// Uses fixed delta time, so the timer stops when Time.timeScale is 0, because
			// FixedUpdate does not run then.
			if(playerTimer < 5940) {
				playerTimer += Time.fixedDeltaTime;
				}
			else {
				playerTimer = 5940;
				}
			}
		}
	/// <summary>
	/// Sets the time scale to 0 when pausing and back to 1 when resuming, which also stops scaled
	/// coroutine waits. Then it raises the matching event with the GameObject as the sender.
	/// </summary>
	private void fPause(bool isPaused) {
		if(isPaused) {
			Time.timeScale = 0.0f;
			mode = tMode.cPaused;

			if(OnGamePaused != null) OnGamePaused(gameObject, new EventArgs());
			} 
		else {
			Time.timeScale = 1.0f;
			mode = tMode.cInGame;

			if(OnGameUnpaused != null) OnGameUnpaused(gameObject, new EventArgs());
			}
		}
	private void fDoInGameMenu() {
		EventType eventType = Event.current.type;
		// Hint arrows and dialog draw only on Repaint, so their timers advance once per frame and
		// not once per input event. Pinball buttons run on every event because GUI buttons need
		// the input events.
		if(eventType == EventType.Repaint) { fShowHintArrows(); }
		if((dialogPlaying) && (eventType == EventType.Repaint)) { fDisplayDialog(); }
		if(showPinballGUI) { fDoPinballButtons(); }
		}
	private void fDisplayTimer() {
		GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		// Example: playerTimer 75.437 gives 7543 hundredths, which gives minute 1, second 15 and
		// hundredths 43, shown as "01:15.43".
		int hundredths = (int)(playerTimer * 100.0f);
		int min = (int)(hundredths / 6000);
		int sec = (int)(hundredths % 6000 / 100);
		int hunsec = (int)(hundredths % 100);
		GUI.Label(new Rect(10.0f, Screen.height * 0.925f, 
			Screen.width * 0.2f, Screen.height * 0.075f), "Time: " + String.Format("{0:00}:{1:00}.{2:00}", min, sec, hunsec));
		}
	/// <summary>
	/// Resets the bar animation and switches the mode, so from the next GUI pass OnGUI runs
	/// fDoCinema in place of the in-game HUD.
	/// </summary>
	public void fStartCinema() {
		cinemaLerp = 0.0f;
		cinemaEnding = false;
		cinemaStarting = true;
		cinemaPlaying = true;
		mode = tMode.cCinema;
		}
	/// <summary>
	/// Does not change the mode. fDoCinema keeps running, slides the bars out, and then returns to
	/// in-game mode.
	/// </summary>
	public void fEndCinema() {
		cinemaLerp = 0.0f;
		cinemaStarting = false;
		cinemaEnding = true;
		}
	private void fDoCinema() {
		if(Event.current.type == EventType.Repaint) {
			float lerpAmt = 0.0f;
			if(cinemaStarting) {
				// Each bar is 15% of the screen height, and it slides in from off screen over 2
				// seconds (lerp rate 0.5 per second).
				lerpAmt = Mathf.Lerp(-Screen.height * 0.15f, 0.0f, cinemaLerp);
				cinemaLerp += Time.deltaTime * 0.5f;
				}
			if(cinemaEnding) {
				lerpAmt = Mathf.Lerp(0.0f, -Screen.height * 0.15f, cinemaLerp);
				cinemaLerp += Time.deltaTime * 0.5f;
				}
			fShowHintArrows();

			// Top
			GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			Rect barRect = new Rect(0.0f, lerpAmt, Screen.width, Screen.height * 0.15f);
			GUI.DrawTexture(barRect, cinemaBorder);
			// The same bar rectangle drawn after a 180-degree turn about the screen center becomes
			// the bottom bar. The matrix is reset right after, so the dialog is drawn upright.
			GUIUtility.RotateAroundPivot(180.0f, new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
			GUI.DrawTexture(barRect, cinemaBorder);
			GUI.matrix = Matrix4x4.identity;
			if(dialogPlaying) { fDisplayDialog(); }
			if(cinemaLerp >= 1.0f && cinemaStarting) { cinemaStarting = false; }
			// Leaves cinema mode only once the ending slide has finished.
			if(cinemaLerp >= 1.0f && cinemaEnding) { 
				cinemaEnding = false; 
				cinemaPlaying = false;
				mode = tMode.cInGame;
				}
			}
		}

	private void fShowHintArrows() {
		if(hintArrows != null && hintArrows.Length > 0) {
			float arrowOffset = 0.0f;
			float arrowFade = 0.0f;
			bool oneHintShown = false;
			// Only the first visible, enabled arrow advances the shared bob timer. Arrows after it
			// reuse the same offset and fade, so all the arrows pulse together.
			foreach(tHintArrow thisArrow in hintArrows) {
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				if(thisArrow.mIsVisible && thisArrow.mEnabled) {
					if(!oneHintShown) {
						oneHintShown = true;
						// A 2-second cycle. In the first second the offset rises to 5% of the
						// screen height and the alpha rises from 0.5 to 1. In the second second
						// both go back down. The timer then wraps to 0.
						if(hintArrowLerp <= 1.0f) {
							hintArrowLerp += Time.deltaTime;
							arrowOffset = Mathf.Lerp(0.0f, Screen.height * 0.05f, hintArrowLerp);
							arrowFade = Mathf.Lerp(0.5f, 1.0f, hintArrowLerp);
							}
						if(hintArrowLerp > 1.0f) {
							hintArrowLerp += Time.deltaTime;
							arrowOffset = Mathf.Lerp(Screen.height * 0.05f, 0.0f, hintArrowLerp - 1.0f);
							arrowFade = Mathf.Lerp(1.0f, 0.5f, hintArrowLerp - 1.0f);
							}
						if(hintArrowLerp >= 2.0f) { hintArrowLerp = 0.0f; }
						}
					GUI.color = new Color(1f, 1f, 1f, arrowFade);
					Vector3 screenPos = thisArrow.fGetScreenPosition();
					Rect arrowRect = new Rect(0f, 0f, Screen.height * 0.1f, Screen.height * 0.1f);
					Vector2 pivot = new Vector2(0f, 0f);
					// The matrix is saved before each arrow's rotation and restored afterwards, so
					// one arrow's rotation does not carry over to the next arrow or to later GUI
					// drawing.
					Matrix4x4 savedMatrix = GUI.matrix;
					GUIUtility.RotateAroundPivot(thisArrow.mRotation, pivot);
					if(thisArrow.ArrowMove) {
						arrowRect.center = new Vector2(screenPos.x, screenPos.y + arrowOffset);
						} else {
						arrowRect.center = new Vector2(screenPos.x, screenPos.y);
							}

					if(thisArrow.useGlove) {
							GUI.DrawTexture(arrowRect, hintGloveTexture);
						}
					else {
							GUI.DrawTexture(arrowRect, hintArrowTexture);
						}
					GUI.matrix = savedMatrix;
				}
				}
			}
		}
	public void fEnablePinballStartButton(bool enable) {
		if(enable) { showPinballStartButton = true; }
		else { showPinballStartButton = false; }
		}
	private void fDoPinballButtons() {
		float width = Screen.height * 0.2f;
		if(showPinballStartButton) {
			Rect startPos = new Rect(0.0f, 0.0f, Screen.width * 0.3f, Screen.height * 0.1f);
			startPos.center = new Vector2(Screen.width * 0.5f, Screen.height * 0.75f);
			GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			// The confirm sound and the event only happen when something is subscribed to
			// OnPinballStartButtonPressed.
			if(GUI.Button(startPos, "Start", "textButton")) {
				if(OnPinballStartButtonPressed != null) {
					AudioSource.PlayClipAtPoint(sfxAffirm, this.transform.position);
					OnPinballStartButtonPressed(this, new EventArgs());
					}
				}
			}
		// The side buttons fade in at 1 alpha per second and stay at half opacity.
		if(pinballAlpha < 0.5f) {
			GUI.color = new Color(1.0f, 1.0f, 1.0f, pinballAlpha);
			pinballAlpha += Time.deltaTime;
			} else {
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			}
		// RepeatButton returns true on each pass while it is held. When it is not held, the
		// released event fires on every Repaint, so listeners get it repeatedly and not just once.
		if(GUI.RepeatButton(new Rect(10.0f, Screen.height * 0.25f, width, Screen.height * 0.55f), "Left", "textButton")) {
			if(OnPinballLeft != null) OnPinballLeft(this, new EventArgs());
			}
		else {
			if((Event.current.type == EventType.Repaint) && (OnPinballLeftReleased != null)) OnPinballLeftReleased(this, new EventArgs());		
			}
		if(GUI.RepeatButton(new Rect(Screen.width - width - 10.0f, Screen.height * 0.25f, width, Screen.height * 0.55f), "Right", "textButton")) {
			if(OnPinballRight != null) OnPinballRight(this, new EventArgs());
			}
		else {
			if((Event.current.type == EventType.Repaint) && (OnPinballRightReleased != null)) OnPinballRightReleased(this, new EventArgs());		
			}
		// Draws the cinema bars on top of the pinball buttons while a cinema is active.
		if(cinemaPlaying) {
			GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			fDoCinema();
			}
		}
	public void fWin() {
		mode = tMode.cWin;
		// Sets this GUI's mode first, then tells the current scene about the win.
		tGame.Instance.Scene.fSceneWin();
		}
	public void fFail() {
		mode = tMode.cFail;
		tGame.Instance.Scene.fSceneFail();
		}
	private void fDoFailMenu() {
		// The fail state is set up only on the first call. Both flags stay set afterwards, so a
		// second failure in the same scene skips the setup.
		if(!failFirstTime) {
			failFirstTime = true;
			failAlpha = 0.0f;
			}
		if(failAlpha < 0.5f) {
			// failAlpha rises by 4 per second, and only on Repaint. It reaches 0.5 after about
			// 0.125 seconds, and time is then frozen once.
			if(Event.current.type == EventType.Repaint) { failAlpha += (Time.deltaTime * 4.00f); }
			} else if(!failDisplayFirstTime) {
				failDisplayFirstTime = true;
				Time.timeScale = 0.0f;
				}
		}
	private void fLoadLevel() {
		// Sets the time scale back to 1 before loading, so the new level does not start frozen.
		fPause(false);
		Application.LoadLevel(levelToLoad);
		}

	private void fDisplayAbilities() {

		GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		float size = Screen.height * 0.125f;
		Rect position;

		// While the Plushkin ability is running or cooling down, its slot is drawn as a 25% alpha
		// label that cannot be clicked.
		if(showPlushkinAbility) {
			position = new Rect(Screen.width - size - 10.0f, Screen.height * 0.4f, size, size);
			if(!plushkinAbilityInUse) {
				if(GUI.Button(position, string.Empty, "abilityPlushkin")) {
					if(!plushkinAbilityInUse) {
						plushkinAbilityInUse = true;
						StartCoroutine(fPlushkinAbilityRoutine());
						}
					}
				}
			else {
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
				GUI.Label(position, string.Empty, "abilityPlushkin");
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}
			}

		if(showQueenAbility) {
			position = new Rect(Screen.width - size - 10.0f, Screen.height * 0.6f, size, size);
			if(!queenAbilityInUse) {
				if(GUI.Button(position, string.Empty, "abilityQueen")) {
					if(!queenAbilityInUse) {
						// Cleared before the routine starts, so the sword button hides while the
						// Queen moves the prince. EndQueenBubble sets it again for the cooldown.
						queenAbilityWaitingForCooldown = false;
						queenAbilityInUse = true;
						StartCoroutine(fQueenAbilityRoutine());
						}
					}
				}
			else {
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
				GUI.Label(position, string.Empty, "abilityQueen");
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}
			}
		}
	private void fDisplayWeapons() {
		// The sword button shows when the prince has the sword and the Queen ability is idle, or
		// during the Queen cooldown. Unequipped, it is drawn grey at half alpha.
		if((mPrinceHasSword && !queenAbilityInUse) || (queenAbilityInUse && queenAbilityWaitingForCooldown)) {
			if(princeSwordEquipped) {
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}
			else {
				GUI.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
				}

			Rect position = new Rect(Screen.width - Screen.height * 0.125f - 10.0f, Screen.height - Screen.height * 0.125f - 10.0f, Screen.height * 0.125f, Screen.height * 0.125f);
			if(GUI.Button(position, string.Empty, "weaponSword")) {
				if(princeSwordEquipped) { 
					princeSwordEquipped = false; 
					if(sfxWeaponDeselect != null) {
						AudioSource.PlayClipAtPoint(sfxWeaponDeselect, this.transform.position);
						}
					// Other listeners learn about equip changes only through this "equip_sword"
					// message. princeSwordEquipped is this class's own copy of the state.
					nMessenger.tMessenger<bool>.fInvoke("equip_sword", false);
					}
				else {
						princeSwordEquipped = true; 
						if(sfxWeaponSelect != null) {
							AudioSource.PlayClipAtPoint(sfxWeaponSelect, this.transform.position);
							}
						nMessenger.tMessenger<bool>.fInvoke("equip_sword", true);
					}
				}
			}
		GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}

	/// <summary>
	/// A new line waits behind the current one. The timer and the fade-in flags reset only when no
	/// dialog was playing.
	/// </summary>
	public void fPlayDialog(string dialog) {
		fQueueDialog(dialog);
		if(!dialogPlaying) {
			dialogTimer = 0.0f;
			dialogFadeInPlushkin = true;
			startPlushkinBabble = true;
			dialogPlaying = true;
			}
		}
	public void fFlushDialog() {
		// Keeps the line on screen at index 0 and drops every line after it. Example: 4 queued
		// lines means 3 removals, leaving 1. An empty or single-line list is not changed.
		int i = 1;
		int cnt = dialogList.Count;
		while(i < cnt) {
			dialogList.RemoveAt(1);
			i++;
			}
		}
	private void fQueueDialog(string dialog) {
		dialogList.Add(dialog);
		}
	private void fGetNextDialogFromQueue() {
		// Removes the finished line. When another line follows, the face stays at full opacity
		// instead of fading in again, and the babble restarts.
		dialogList.RemoveAt(0);
		if(dialogList.Count > 0) {
			dialogTimer = 0.0f;
			dialogFadeInPlushkin = false;
			startPlushkinBabble = true;
			dialogPlaying = true;
			} else {
				dialogFadeInPlushkin = true;
				dialogPlaying = false;
				}
		}
	public bool fIsDialogPlaying() {
		return dialogPlaying;
		}
	public void fSetDialogFace(Texture2D face, string who) {
		headPlushkin = face; 
		// Sets the babble voice pitch for the named speaker. An unrecognized name keeps the
		// current pitch, and the volume is never changed here.
		if(who == "Plushkin") {
			plushkinAudioSource.pitch = 1.375f; 
			}
		else if(who == "Sidney"){
			plushkinAudioSource.pitch = 0.85f; 
			}
	    else if(who == "King")
		{
			plushkinAudioSource.pitch = 2.5f;
		}
		else if(who == "Queen") {
			plushkinAudioSource.pitch = 1.75f; 
		}
		}
	private void fDisplayDialog() {
		int state = 0;
		dialogTimer += Time.deltaTime;
		dialogToDisplay = dialogList[0];
		
		if(startPlushkinBabble) {
			startPlushkinBabble = false;
			// Starts the looping babble at a random sample in the first half of the clip, so lines
			// do not all sound the same.
			int randomBabbleSection = Mathf.FloorToInt(UnityEngine.Random.Range(0, plushkinBabble1.samples) / 2);
			plushkinAudioSource.clip = plushkinBabble1;
			plushkinAudioSource.loop = true;
			plushkinAudioSource.timeSamples = randomBabbleSection;
			plushkinAudioSource.Play();
			}

		// With the default 3-second display time, the line fades in over 0.6 seconds, stays solid
		// until 2.4 seconds, and then fades out while the babble stops. For example, at 0.3
		// seconds the alpha is 0.5.
		if(dialogTimer < (dialogDisplayTime * 0.2)) { 
			state = 1;
			dialogDisplayColor = new Color(1.0f, 1.0f, 1.0f, ((dialogTimer) / (dialogDisplayTime * 0.2f)));
			}
		else if(dialogTimer > (dialogDisplayTime * 0.8)) { 
			state = 3;
			dialogDisplayColor = new Color(1.0f, 1.0f, 1.0f, ((dialogDisplayTime - dialogTimer) / (dialogDisplayTime * 0.2f)));
			StopPlushkinBabble();
			}
		else {
			state = 2;
			dialogDisplayColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}

		// When a queued line follows another (fading in after one, or fading out with more to
		// come), the background stays at a steady 0.3 alpha. Otherwise its alpha and width scale
		// with the fade, so at alpha 0.5 the panel covers 30% of the screen width.
		if((state == 1 && !dialogFadeInPlushkin) || (state == 3 && dialogList.Count > 1)) {
			GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.3f);
			GUI.Label(new Rect(
				0.0f, 
				20.0f, 
				(Screen.width * 0.60f), 
				(Screen.height * 0.2f) - 20.0f), 
				string.Empty, 
				"dialogBackground");
			}
		else {
			GUI.color = new Color(dialogDisplayColor.r, dialogDisplayColor.g, dialogDisplayColor.b, 0.3f * dialogDisplayColor.a);
			GUI.Label(new Rect(
				0.0f, 
				20.0f, 
				(Screen.width * 0.60f * dialogDisplayColor.a), 
				(Screen.height * 0.2f) - 20.0f), 
				string.Empty, 
				"dialogBackground");
			}

		GUI.color = dialogDisplayColor;
		GUI.Label(new Rect(
			(Screen.height * 0.2f) + 20.0f, 
			20.0f, 
			(Screen.width * 0.55f) - (Screen.width * 0.15f), 
			(Screen.height * 0.2f) - 20.0f), 
			dialogToDisplay);

		if((state == 1 && !dialogFadeInPlushkin) || (state == 3 && dialogList.Count > 1)) {
			GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
		else {
			GUI.color = dialogDisplayColor;
			}
			Rect position = new Rect(
			0.0f, 
			0.0f, 
			Screen.height * 0.2f, 
			Screen.height * 0.2f);
		position.center = new Vector2(Screen.height * 0.1f + 10.0f, Screen.height * 0.1f + 10.0f);
		// The face sways between about -5 and +5 degrees at 10 degrees per second, pivoting on its
		// own center. The matrix is reset straight after drawing it.
		GUIUtility.RotateAroundPivot(dialogFaceAngle, position.center);
        GUI.DrawTexture(position, headPlushkin);
		GUI.matrix = Matrix4x4.identity;

		if(dialogFaceAngleIncreasing) {
			dialogFaceAngle += Time.deltaTime * 10.0f;
		} else {
			dialogFaceAngle -= Time.deltaTime * 10.0f;
		}
		if(dialogFaceAngle < -5.0f) {
			dialogFaceAngleIncreasing = true;
		} else if(dialogFaceAngle > 5.0f) {
			dialogFaceAngleIncreasing = false;
		}

		// The next line is taken only after the whole display time has passed. This reads
		// dialogList[0], so dialogPlaying must be false whenever the list is empty.
		if(dialogTimer > dialogDisplayTime) {
			fGetNextDialogFromQueue();
		}
	}
	private void StopPlushkinBabble() {
		if(plushkinAudioSource.isPlaying) {
			plushkinAudioSource.Stop();
			}
		}
	
	private void AdjustPlayingAudioSources(float volume) {
		AudioSource[] sources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		foreach(AudioSource thisSource in sources) {
			// Sets every playing source to the same absolute volume, not a relative one.
			if(thisSource.isPlaying) { thisSource.volume = volume; }
			}
		}
	private void AdjustPlayingAudioSourcesPause() {
		AudioSource[] sources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		int counter = 0;
		pausedAudioSources.Clear();
		pausedAudioSourceVolumes.Clear();
		foreach(AudioSource thisSource in sources) {
			// Records each playing source and its volume, then drops the volume to a quarter. For
			// example, 0.8 becomes 0.2 until unpause.
			if(thisSource.isPlaying) { pausedAudioSources.Add(thisSource); pausedAudioSourceVolumes.Add(thisSource.volume); counter++; thisSource.volume = thisSource.volume * 0.25f; }
			}
		if(plushkinAudioSource.isPlaying) {
			plushkinAudioPaused = true;
			plushkinAudioSource.Pause();
			}
		}
	private void AdjustPlayingAudioSourcesUnpause() {
		for(int counter = 0; counter < pausedAudioSources.Count; counter++) {
			// Unity treats sources destroyed during the pause as null, so they are skipped while
			// the saved volumes are restored by index.
			if((AudioSource)pausedAudioSources[counter] != null) {
				pausedAudioSources[counter].volume = pausedAudioSourceVolumes[counter];
				}
			}
		pausedAudioSources.Clear();
		pausedAudioSourceVolumes.Clear();
		// Resumes the dialog babble only if the pause stopped it.
		if(plushkinAudioPaused) {
			plushkinAudioPaused = false;
			plushkinAudioSource.Play();
			}
		}

	private IEnumerator fPlushkinAbilityRoutine() {
		Vector3 abilityPosition = Vector3.zero;
		if((princePlayerController != null) && (plushkinAbilityPrefab != null)) {
			// Dropped at the prince's x and y with z fixed at 0.5, and turned 180 degrees around
			// the y axis on the first spawn.
			abilityPosition = new Vector3(princePlayerController.transform.position.x, 
				princePlayerController.transform.position.y, 0.5f);
			if(!plushkinAbilityUsedOnce) {
				plushkinAbilityUsedOnce = true;
				plushkinAbilityInstance = Instantiate(plushkinAbilityPrefab, abilityPosition, Quaternion.Euler(0.0f, 180.0f, 0.0f)) as GameObject;
				}
			else {
				plushkinAbilityInstance.transform.position = abilityPosition;
				plushkinAbilityInstance.SetActive(true);
				}
			} 

		// Handlers are added on each use, and the release handler removes itself when it runs.
		tGrabController grabController = plushkinAbilityInstance.GetComponentInChildren<tGrabController>();
		if(grabController != null) {
			grabController.OnGrabbed += new EventHandler<EventArgs>(fOnPlushkinAbilityGrabbed);
			grabController.OnReleased += new EventHandler<EventArgs>(fOnPlushkinAbilityRelease);
			}

		AudioSource.PlayClipAtPoint(sfxAbilityDrop, abilityPosition);

		plushkinTimer = 0.0f;
		// The ability lasts plushkinAbilityDuration seconds. A release sets the timer to that
		// duration, so the loop ends on the next frame.
		while(plushkinTimer < plushkinAbilityDuration) {
			plushkinTimer += Time.deltaTime;

        	// Wait for another frame.
        	yield return null;
			}

		// If the prince is still holding on when time runs out, he is made to fall before the
		// object is hidden.
		if(plushkinAbilityGrabbed) {
			mPrinceLogic.fMakeFall();
			}
		plushkinAbilityInstance.SetActive(false);

		AudioSource.PlayClipAtPoint(sfxAbilityReclaim, abilityPosition);

		// Cooldown is measured in scaled time, so pausing stretches it. Only after the cooldown
		// does the button become usable again.
		yield return new WaitForSeconds(plushkinAbilityCooldown);
		plushkinAbilityInUse = false;
		}
	private void fOnPlushkinAbilityGrabbed(object sender, EventArgs e) {
		plushkinAbilityGrabbed = true;
		}
	private void fOnPlushkinAbilityRelease(object sender, EventArgs e) {
		tGrabController grabController = sender as tGrabController;
		if(grabController != null) {
			grabController.OnReleased -= new EventHandler<EventArgs>(fOnPlushkinAbilityRelease);
			}
		plushkinTimer = plushkinAbilityDuration;
		plushkinAbilityGrabbed = false;
		}
	private IEnumerator fQueenAbilityRoutine() {
		float lerp = 0.0f;
		Vector3 abilityPosition = Vector3.zero;
		GameObject princeGameObject = princePlayerController.gameObject;
		// Works only when the prince is at rest. Otherwise the in-use flag is cleared straight
		// away, so the button returns with no cooldown.
		if (mPrinceLogic.AtRest == true) {
			if((princePlayerController != null) && (queenAbilityPrefab != null)) {
				abilityPosition = new Vector3(princePlayerController.transform.position.x, 
				princePlayerController.transform.position.y + 1, 
				0.0f);
				if(!queenAbilityUsedOnce) {
					queenAbilityUsedOnce = true;
					queenAbilityInstance = Instantiate(queenAbilityPrefab, abilityPosition, Quaternion.Euler(0.0f, 0.0f, 0.0f)) as GameObject;
					}
				else {
					queenAbilityInstance.transform.position = abilityPosition;
					queenAbilityInstance.SetActive(true);
					}
				}

			Rigidbody instanceRigid = queenAbilityInstance.GetComponentInChildren<Rigidbody>();
			// Zeroed so a reused bubble does not keep the motion it had at the end of its last
			// use.
			instanceRigid.velocity = Vector3.zero;
			instanceRigid.angularVelocity = Vector3.zero;

			AudioSource.PlayClipAtPoint(sfxAbilityDrop, abilityPosition);

			// While the prince is moved, his ragdoll physics are off and the bubble is kinematic,
			// so neither body fights the movement. Over about one second he is moved to one unit
			// above where he started.
			princePlayerController.mPlayerRagdoll.fEnablePhysics(false);
			queenAbilityInstance.rigidbody.isKinematic = true;

			Vector3 initialPrincePosition = princeGameObject.transform.position;
			while(lerp < 1.0f) {
				princeGameObject.transform.position = Vector3.Lerp(initialPrincePosition, abilityPosition, lerp);
				lerp += Time.deltaTime;

				yield return null;
				}

			mPrinceLogic.fMakeFall();
			queenAbilityInstance.rigidbody.isKinematic = false;

			// The sword is unequipped while he rides the bubble, and the earlier state is
			// remembered so it can be restored.
			if(princeSwordEquipped) {
				queenPrinceHadSwordEquipped = true;
				princeSwordEquipped = false;
				nMessenger.tMessenger<bool>.fInvoke("equip_sword", false);
				}
			else {
				queenPrinceHadSwordEquipped = false;
				}

			queenAbilityPopped = false;
			StartCoroutine(queenBubbleRoutine());
			} else {
				queenAbilityInUse = false;
				}
		}
	private IEnumerator queenBubbleRoutine() {
		queenAbilityOrigin = queenAbilityInstance.transform.position;
		float duration = 0.0f;
		GameObject princeGameObject = princePlayerController.gameObject;
		tQueenBubbleTemp queenBubbleComponent = queenAbilityInstance.GetComponentInChildren<tQueenBubbleTemp>();
		queenBubbleComponent.OnCollision += OnBubbleCollision;
		Transform queenGrabPoint = queenBubbleComponent.transformGrabPoint;

		
		queenAbilityInstance.GetComponentInChildren<tQueenBubbleTemp>().OnCollision += new EventHandler<EventArgs>(OnBubbleCollision);
		Transform princeTransform = princeGameObject.transform;
		// Each frame the prince is pinned to the grab point at z 0 and given the bubble's
		// rotation. This stops when the bubble pops, when queenAbilityDuration runs out, or when
		// the bubble moves more than queenAbilityMaxDistance from where it started.
		while((!queenAbilityPopped) && (duration < queenAbilityDuration)) {
			if(Vector3.Distance(queenAbilityOrigin, queenGrabPoint.position) > queenAbilityMaxDistance) { queenAbilityPopped = true; break; }
			princeTransform.position = new Vector3(queenGrabPoint.position.x, queenGrabPoint.position.y, 0f);
			princeTransform.rotation = queenAbilityInstance.transform.rotation;
			duration += Time.deltaTime;

			yield return null;
			}
		
		StartCoroutine(EndQueenBubble());
		}
	private IEnumerator EndQueenBubble() {
		
		princePlayerController.mPlayerRagdoll.fEnablePhysics(true);
		// The bubble's velocity is passed to the ragdoll, so the prince keeps the bubble's
		// momentum when he is let go.
		princePlayerController.mPlayerRagdoll.fSetVelocity(queenAbilityInstance.rigidbody.velocity);
                

		if(queenPrinceHadSwordEquipped) {
			princeSwordEquipped = true;
			nMessenger.tMessenger<bool>.fInvoke("equip_sword", true);
			}

		queenAbilityInstance.SetActive(false);

		AudioSource.PlayClipAtPoint(sfxAbilityReclaim, princePlayerController.transform.position, 1f);

		// Set before the wait, so the sword button shows again during the cooldown.
		queenAbilityWaitingForCooldown = true;
		yield return new WaitForSeconds(queenAbilityCooldown);
		queenAbilityInUse = false;
		}
	private void OnBubbleCollision(object sender, EventArgs e) {
		// Unsubscribes before setting the popped flag, which queenBubbleRoutine checks on its next
		// frame.
		queenAbilityInstance.GetComponentInChildren<tQueenBubbleTemp>().OnCollision -= OnBubbleCollision;
		queenAbilityPopped = true;
		}
	private void fSetPrinceHasSword(bool princeHasSword) {
		mPrinceHasSword = princeHasSword;
		// Stores the flag and broadcasts sword ownership under the "ownsAbility" message with the
		// Sword ability type.
		tMessenger<tAbility.eType, bool>.fInvoke("ownsAbility", tAbility.eType.Sword, princeHasSword);
		}
	private void fSetPlushkinAbility(bool showAbility) {
		tMessenger<tAbility.eType, bool>.fInvoke("ownsAbility", tAbility.eType.Plushkin, showAbility);
		}
	private void fSetQueenAbility(bool showAbility) {
		tMessenger<tAbility.eType, bool>.fInvoke("ownsAbility", tAbility.eType.Queen, showAbility);
		}
	private void fSetKingAbility(bool showAbility) {
		tMessenger<tAbility.eType, bool>.fInvoke("ownsAbility", tAbility.eType.King, showAbility);
		}
	}
