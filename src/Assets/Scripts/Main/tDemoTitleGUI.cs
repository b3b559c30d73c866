/*
 * Runs the title scene's immediate-mode GUI as a state machine over titleMode: a logo splash, the
 * main menu, an act picker and one level grid per act. Start picks the entry state from the
 * previous level name held by the shared tDemoGlobalGUI, and OnGUI sends every GUI event to the
 * draw method for the current mode before stepping the inherited fade. Update records the last
 * touch as a world point so button handlers can spawn a touch effect there. A level button stores
 * a scene name in levelToLoad and starts fFadeToLoadLevel, which fades the music, raises the
 * camera and begins the fade-out with fLoadLevel. One-shot flags guard first-entry work, because
 * OnGUI runs several times per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class tDemoTitleGUI.
/// </summary>
public class tDemoTitleGUI : tDemoGUI
{
    /// <summary>
    /// Screens of the title flow. cSigLogo is the first member, so a new instance starts in it
    /// until Start assigns another mode.
    /// </summary>
    private enum titleMode { cSigLogo, cMainMenu, cActSelect, cAct1, cAct2, cAct3 }
    /// <summary>
    /// Read by OnGUI and fMainMenuTickerRoutine, and written by Start, button handlers and
    /// fSigLogoComplete, so a change here changes the screen on the next GUI event.
    /// </summary>
    private titleMode mode;
    public GameObject globalGUIObject;
    public Texture2D sigLogo;
    public Texture2D tspLogo;
    public Texture2D actSelectBackground;
    public Texture2D whiteTexture;
    public Texture2D constructionTexture;
    public ParticleSystem fx_z;
    public ParticleSystem fx_touch;
    public GUISkin skin;
    public GUISkin skinIpad;
    public AudioSource tspMusic;
    public AudioClip sfxPlay;
    public AudioClip sfxAffirm;
    public AudioClip sfxDeny;
    public AudioSource snoring1;
    public AudioSource snoring2;
    public AudioSource snoring3;
    public tSlimeBatSpawner spawnerBat;
    public tAmbientAudioTrigger ambientAudioTrigger;
    /// <summary>
    /// Set on the first splash repaint so the timer coroutine that leaves the splash is started
    /// once, not on every repaint.
    /// </summary>
    private bool logoFirstTime;
    /// <summary>
    /// Never cleared, so the background animation, the bat timer and fx_z start only on the first
    /// main-menu draw of this scene.
    /// </summary>
    private bool titleFirstTime;
    /// <summary>
    /// Never cleared, so the act-select fade-in and the snoring stop happen only on the first entry
    /// into act select.
    /// </summary>
    private bool ActSelectFirstTime;
    /// <summary>
    /// True while fMainMenuTickerRoutine is alive; it keeps fMainMenuTicker from starting a second
    /// routine.
    /// </summary>
    private bool tickerRunning;
    private float tickerAlpha;
    /// <summary>
    /// Progress from 0 to 1 of the splash logo fading out over the main menu; the overlay is drawn
    /// only while this is below 1.
    /// </summary>
    private float sigLogoLerp;
    /// <summary>
    /// True only when the splash was shown in this scene, which allows the fade-out overlay on the
    /// main menu.
    /// </summary>
    private bool sigLogoWasShown;
    /// <summary>
    /// Seconds each ticker message stays fully visible between its fade in and fade out.
    /// </summary>
    private float tickerDisplayTime = 5f;
    /// <summary>
    /// Split evenly between fade in and fade out: with 1 each fade lasts 0.5 s, so each message
    /// takes 0.5 + 5 + 0.5 = 6 s.
    /// </summary>
    private float tickerTransitionTime = 1f;
    private float fadeDeltaTime;
    private List<string> tickerMessages = new List<string>();
    private string tickerMessage = string.Empty;
    /// <summary>
    /// Index of the next snore clip (1 to 3). Starting at 3 means snoring3 plays first and snoring1
    /// next after the wrap.
    /// </summary>
    private int snoring = 3;
    public GameObject tspCamera;
    /// <summary>
    /// Camera start position captured in Start; fLerpCameraUpward moves from it, not from wherever
    /// the camera is at that moment.
    /// </summary>
    private Vector3 cameraPosition;
    /// <summary>
    /// Scene name set by the level buttons and read only when fLoadLevel finally runs.
    /// </summary>
    private string levelToLoad;
    private tDemoGlobalGUI globalGUI;
    public GameObject backgroundObject;
    /// <summary>
    /// World point of the latest touch. Vector3.zero doubles as "no touch yet", so
    /// PlayEffectAtLastPosition skips it.
    /// </summary>
    private Vector3 lastKnownInput;
    private GUIStyle blackTextStyle;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected void Awake()
    {
        // Sets the global skinning quality to four bone weights per vertex for the whole
        // application, not only this scene.
        QualitySettings.blendWeights = BlendWeights.FourBones;
        // Reuses a tDemoGlobalGUI that is already in the scene, such as one kept from an earlier
        // scene. Otherwise it instantiates the prefab, so Start can rely on one being found.
        var foundGUI = FindObjectOfType(typeof(tDemoGlobalGUI)) as tDemoGlobalGUI;
        if (foundGUI == null)
        {
            globalGUI = (Instantiate(globalGUIObject) as GameObject).GetComponent<tDemoGlobalGUI>();
        }
        else
        {
            globalGUI = foundGUI;
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        // Runs the tDemoGUI setup first, because the fade calls below depend on that base class.
        base.Start();
        // Fixed messages that fMainMenuTickerRoutine cycles through in this order.
        tickerMessages.Add("Welcome to The Sleeping Prince!");
        tickerMessages.Add("Visit the Shop to purchase other cool Princes with unique abilities!");
        tickerMessages.Add("A friend beat your time in Antechamber - challenge them and set a new record today!");
        tickerMessages.Add("Try the new Magnet Potion, now available in the Shop!");
        tickerMessages.Add("Your time is ranked #34 in the world in Royal Gardens!");
        // Captured before any camera movement so the upward lerp has a fixed origin.
        cameraPosition = tspCamera.transform.position;
        // panLevel 0 makes the three snore sources play as 2D sound, at the same loudness wherever
        // the listener is.
        snoring1.panLevel = 0;
        snoring2.panLevel = 0;
        snoring3.panLevel = 0;
        // Looks the object up again, so this assignment replaces the one made in Awake.
        globalGUI = FindObjectOfType(typeof(tDemoGlobalGUI)) as tDemoGlobalGUI;
        // The mSigLogoShown flag lives on the shared global object, so the splash appears only on
        // the first title load. Later loads are routed by the level just left.
        if (!globalGUI.mSigLogoShown)
        {
            globalGUI.mSigLogoShown = true;
            sigLogoWasShown = true;
            mode = titleMode.cSigLogo;
        }
        else
        {
            var previousLevel = globalGUI.fGetPreviousLevel();
            // Secret names are tested first because "2_1_secret" also contains "1_" and would
            // otherwise fall into the Act 1 branch. A secret name that matches neither pair leaves
            // mode at cSigLogo with no fade-in.
            if (previousLevel.Contains("secret"))
            {
                if (previousLevel.Contains("1_1") || previousLevel.Contains("1_2"))
                {
                    // Coming back from a level skips the main menu. The main menu's start-up
                    // effects run here instead, because fDoMainMenu's first-time block never runs
                    // on this path.
                    fSkippedToActScreen();
                    fBeginFadeIn();
                    mode = titleMode.cAct1;
                }
                else if (previousLevel.Contains("2_1") || previousLevel.Contains("2_2"))
                {
                    fSkippedToActScreen();
                    fBeginFadeIn();
                    mode = titleMode.cAct2;
                }
            }
            else if (previousLevel.Contains("1_"))
            {
                fSkippedToActScreen();
                fBeginFadeIn();
                mode = titleMode.cAct1;
            }
            else if (previousLevel.Contains("2_"))
            {
                fSkippedToActScreen();
                fBeginFadeIn();
                mode = titleMode.cAct2;
            }
            else if (previousLevel.Contains("3_") ||
                     previousLevel.Contains("4_"))
            {
                fSkippedToActScreen();
                fBeginFadeIn();
                mode = titleMode.cAct3;
            }
            else
            {
                // Any other previous level, including an empty name, lands on the main menu
                // without the splash overlay.
                fBeginFadeIn();
                sigLogoWasShown = false;
                mode = titleMode.cMainMenu;
            }

        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    public void Update()
    {
        // Records only the touch position; clicks on buttons are handled inside OnGUI.
        if (nInput.tInput.fTouchDetected())
        {
            var inputPos = (Vector3)nInput.tInput.pTouch.screenPosition;
            // A z of 2 places the point two world units in front of the camera, so touch effects
            // appear at that depth.
            lastKnownInput = tspCamera.camera.ScreenToWorldPoint(new Vector3(inputPos.x, inputPos.y, 2f));
        }
    }

    /// <summary>
    /// Fs the skipped to act screen.
    /// </summary>
    private void fSkippedToActScreen()
    {
        // Does the main menu's one-time start-up for the paths in Start that open an act grid
        // directly.
        ambientAudioTrigger.fEnable(true);
        backgroundObject.GetComponentInChildren<Animation>().Play();
        StartCoroutine(fEnableBats());
        tspMusic.Play();
    }

    /// <summary>
    /// Plays the effect at last position.
    /// </summary>
    public void PlayEffectAtLastPosition()
    {
        // A touch that maps exactly to the world origin is treated as "no touch" and shows no
        // effect.
        if (lastKnownInput != Vector3.zero)
        {
            var fx = Instantiate(fx_touch, lastKnownInput, Quaternion.identity);
            // Each spawned effect is removed after 3 seconds, so repeated taps do not leave
            // effects behind.
            Destroy(fx, 3);
        }
    }

    /// <summary>
    /// Ons the GUI.
    /// </summary>
    public void OnGUI()
    {
        // Picks the skin by pixel height: a 1536-high screen gets skinIpad, a 640-high screen gets
        // skin. This runs on every GUI event, before any drawing.
        if (Screen.height > 1000)
        {
            GUI.skin = skinIpad;
        }
        else
        {
            GUI.skin = skin;
        }

        // Only one screen method runs per event, chosen by mode.
        switch (mode)
        {
            case titleMode.cSigLogo:
                fDoSigLogo();
                break;
            case titleMode.cMainMenu:
                fDoMainMenu();
                break;
            case titleMode.cActSelect:
                fDoActSelect();
                break;
            case titleMode.cAct1:
                fDoAct1();
                break;
            case titleMode.cAct2:
                fDoAct2();
                break;
            case titleMode.cAct3:
                fDoAct3();
                break;
        }

        // Steps the inherited fade after the screen draw, on every GUI event.
        fStepFade();
    }

    /// <summary>
    /// Fs the do sig logo.
    /// </summary>
    public void fDoSigLogo()
    {
        // Drawn only during Repaint. Layout and input events draw nothing here, and the timer
        // starts on the first real repaint.
        if (Event.current.type == EventType.Repaint)
        {
            var backgroundRect = new Rect(0, 0, Screen.width, Screen.height);
            GUI.DrawTexture(backgroundRect, whiteTexture);
            // A square half the screen height on each side. On a 768-high screen it is 384 px,
            // centered at (width/2, 384).
            var logoRect = new Rect(0, 0, Screen.height * 0.5f, Screen.height * 0.5f);
            logoRect.center = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            GUI.DrawTexture(logoRect, sigLogo);
            if (!logoFirstTime)
            {
                logoFirstTime = true;
                // After 3 seconds fSigLogoComplete switches to the main menu. The splash has no
                // input of its own.
                StartCoroutine(fSigLogoComplete(3f));
            }
        }
    }

    /// <summary>
    /// Fs the do main menu.
    /// </summary>
    public void fDoMainMenu()
    {
        // Resets tint and alpha left over from the previous screen or a previous event's fade.
        GUI.color = new Color(1, 1, 1, 1);
        // Called on every main-menu GUI event. fSnoring starts a clip only when none of the three
        // is playing.
        fSnoring();
        ambientAudioTrigger.fEnable(true);
        if (!titleFirstTime)
        {
            titleFirstTime = true;
            backgroundObject.GetComponentInChildren<Animation>().Play();
            StartCoroutine(fEnableBats());
            fx_z.Play();
        }

        // Restarts the music whenever it has stopped, for example after an earlier fade-out.
        if (!tspMusic.isPlaying)
        {
            tspMusic.Play();
        }

        // A square 0.45 of the screen height on each side, centered at 30% height in the upper
        // middle.
        var titleLogoRect = new Rect(0, 0, Screen.height * 0.45f, Screen.height * 0.45f);
        titleLogoRect.center = new Vector2(Screen.width * 0.5f, Screen.height * 0.3f);
        GUI.DrawTexture(titleLogoRect, tspLogo);

        // One rect is reused for all four corner icons by moving its center. They are labels, not
        // buttons, so clicking them does nothing.
        var buttonRect = new Rect(0, 0, Screen.height * 0.2f, Screen.height * 0.2f);
        buttonRect.center = new Vector2(Screen.width * 0.9f, Screen.height * 0.1f);
        GUI.Label(buttonRect, string.Empty, "guiButtonLeaderboard");
        buttonRect.center = new Vector2(Screen.width * 0.9f, Screen.height * 0.55f);
        GUI.Label(buttonRect, string.Empty, "guiButtonMessages");
        buttonRect.center = new Vector2(Screen.width * 0.1f, Screen.height * 0.75f);
        GUI.Label(buttonRect, string.Empty, "guiButtonSettings");
        buttonRect.center = new Vector2(Screen.width * 0.9f, Screen.height * 0.75f);
        GUI.Label(buttonRect, string.Empty, "guiButtonShop");

        var gemGUIRect = new Rect(0, 0, Screen.height * 0.1f, Screen.height * 0.1f);
        gemGUIRect.center = new Vector2(Screen.width * 0.7f, Screen.height * 0.1f);
        GUI.Label(gemGUIRect, string.Empty, "guiGem");

        var gemRect = new Rect(0, 0, Screen.width * 0.2f, Screen.height * 0.1f);
        gemRect.center = new Vector2(Screen.width * 0.825f, Screen.height * 0.1f);
        // Shows the total gem count kept by the shared global object, to the right of the gem icon
        // at 70% width.
        GUI.Label(gemRect, globalGUI.fGetTotalGemsCollected().ToString(), "guiMiddleLeft");

        // Drawn before the play button. The ticker leaves GUI.color at the ticker alpha, so the
        // next line resets it.
        fMainMenuTicker();

        GUI.color = new Color(1, 1, 1, 1);
        buttonRect.center = new Vector2(Screen.width * 0.5f, Screen.height * 0.75f);
        // Play is the only button on this screen. It plays sfxPlay and spawns the touch effect at
        // the last touch, then switches to act select.
        if (GUI.Button(buttonRect, string.Empty, "titlePlay"))
        {
            AudioSource.PlayClipAtPoint(sfxPlay, transform.position);
            PlayEffectAtLastPosition();
            mode = titleMode.cActSelect;
        }

        // Drawn last so the white splash sits over the whole menu and fades away, which hides the
        // cut from the logo screen.
        if (sigLogoWasShown && sigLogoLerp < 1f && Event.current.type == EventType.Repaint)
        {
            var logoAlpha = Mathf.Lerp(1, 0, sigLogoLerp);
            GUI.color = new Color(1, 1, 1, logoAlpha);
            var backgroundRect = new Rect(0, 0, Screen.width, Screen.height);
            GUI.DrawTexture(backgroundRect, whiteTexture);
            var logoRect = new Rect(0, 0, Screen.height * 0.5f, Screen.height * 0.5f);
            logoRect.center = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            GUI.DrawTexture(logoRect, sigLogo);
            // Advances only on Repaint. With one repaint per frame the overlay reaches 0 alpha
            // after about 0.125 s, then is no longer drawn.
            sigLogoLerp += Time.deltaTime / 0.125f;
        }


    }

    /// <summary>
    /// Fs the do act select.
    /// </summary>
    public void fDoActSelect()
    {
        // Turns off the ambient audio that the main menu turns back on every time it draws.
        ambientAudioTrigger.fEnable(false);
        if (!ActSelectFirstTime)
        {
            ActSelectFirstTime = true;
            fadeDeltaTime = 0f;
            snoring1.Stop();
            snoring2.Stop();
            snoring3.Stop();
        }
        // Fades the act-select background from 0 to full alpha over about one second.
        if (fadeDeltaTime < 1)
        {
            if (Event.current.type == EventType.Repaint)
            {
                // Adds time only on Repaint events so the fade advances once per frame, not once
                // per GUI event.
                fadeDeltaTime += Time.deltaTime;
            }
            GUI.color = new Color(1, 1, 1, Mathf.Lerp(0, 1, fadeDeltaTime));
        }
        else
        {
            GUI.color = new Color(1, 1, 1, 1);
        }
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), actSelectBackground);

        // Back returns to the main menu with the deny sound.
        if (GUI.Button(new Rect(Screen.width * 0.63f, 5, Screen.width * 0.2f, Screen.height * 0.1f), "Back", "guiButtonEmpty"))
        {
            AudioSource.PlayClipAtPoint(sfxDeny, transform.position);
            PlayEffectAtLastPosition();
            mode = titleMode.cMainMenu;
        }

        GUI.Label(new Rect(Screen.width * 0.0675f, 10, Screen.width * 0.2f, Screen.height * 0.1f), "Act Select", "guiHeaderText");

        // Each act button opens its level grid. The three buttons are stacked at 20%, 45% and 70%
        // of the screen height.
        if (GUI.Button(new Rect(Screen.width * 0.6125f, Screen.height * 0.2f, Screen.width * 0.2f, Screen.height * 0.15f), "Act 1", "guiButtonLevelSecret"))
        {
            AudioSource.PlayClipAtPoint(sfxAffirm, transform.position);
			PlayEffectAtLastPosition();
            mode = titleMode.cAct1;
        }
        if (GUI.Button(new Rect(Screen.width * 0.6125f, Screen.height * 0.45f, Screen.width * 0.2f, Screen.height * 0.15f), "Act 2", "guiButtonLevelSecret"))
        {
            AudioSource.PlayClipAtPoint(sfxAffirm, transform.position);
			PlayEffectAtLastPosition();
            mode = titleMode.cAct2;
        }
        if (GUI.Button(new Rect(Screen.width * 0.6125f, Screen.height * 0.7f, Screen.width * 0.2f, Screen.height * 0.15f), "Act 3", "guiButtonLevelSecret"))
        {
            AudioSource.PlayClipAtPoint(sfxAffirm, transform.position);
			PlayEffectAtLastPosition();
            mode = titleMode.cAct3;
        }
    }

    /// <summary>
    /// Fs the do act1.
    /// </summary>
    public void fDoAct1()
    {
        // Full alpha, because this screen does not fade in.
        GUI.color = new Color(1, 1, 1, 1);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), actSelectBackground);
        GUI.Label(new Rect(Screen.width * 0.05f, 10, Screen.width * 0.2f, Screen.height * 0.1f), "Act 1", "guiHeaderText");
        const float levelWidth = 0.2f;
        const float levelHeight = 0.15f;

        // Set by any level button below; one shared check at the end starts the load.
        var canLoad = false;

        // Back returns to the act picker, not to the main menu.
        if (GUI.Button(new Rect(Screen.width * 0.63f, 5, Screen.width * 0.2f, Screen.height * 0.1f), "Back", "guiButtonEmpty"))
        {
            AudioSource.PlayClipAtPoint(sfxDeny, transform.position);
			PlayEffectAtLastPosition();
            mode = titleMode.cActSelect;
        }

        // Grid cell size as a fraction of the screen: on 1024×768 each cell is 204.8×115.2 px.
        var buttonRect = new Rect(0, 0, Screen.width * levelWidth, Screen.height * levelHeight);
        var secretRect = new Rect(0, 0, Screen.width * 0.2f, Screen.height * 0.15f);
        var row1 = Screen.height * 0.22f;
        var row2 = Screen.height * 0.37f;
        var row3 = Screen.height * 0.52f;
        var row4 = Screen.height * 0.67f;
        // Rows are 15% of the height apart. Row 5 holds only the secret buttons.
        var row5 = Screen.height * 0.82f;

        // Two column pairs. On a 1024-wide screen the centers are at about 179, 384, 632 and 837
        // px.
        var x1 = Screen.width * 0.175f;
        var x2 = Screen.width * 0.375f;
        var x3 = Screen.width * 0.6175f;
        var x4 = Screen.width * 0.8175f;

        buttonRect.center = new Vector2(x1, row1);
        if (GUI.Button(buttonRect, "Prince's Chamber", "guiButtonLevel"))
        {
            levelToLoad = "1_1";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x2, row1);
        if (GUI.Button(buttonRect, "Antechamber", "guiButtonLevel"))
        {
            levelToLoad = "1_2";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x1, row2);
        if (GUI.Button(buttonRect, "Stairwell", "guiButtonLevel"))
        {
            levelToLoad = "1_3";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x2, row2);
        if (GUI.Button(buttonRect, "Attic", "guiButtonLevel"))
        {
            levelToLoad = "1_4";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x1, row3);
        if (GUI.Button(buttonRect, "Hill", "guiButtonLevel"))
        {
            levelToLoad = "1_5";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x2, row3);
        if (GUI.Button(buttonRect, "Entrance to Sword Rock", "guiButtonLevel"))
        {
            levelToLoad = "1_6";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x1, row4);
        if (GUI.Button(buttonRect, "Bell Tower", "guiButtonLevel"))
        {
            levelToLoad = "1_7";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x2, row4);
        if (GUI.Button(buttonRect, "Sword Rock", "guiButtonLevel"))
        {
            levelToLoad = "1_8";
            canLoad = true;
        }

        // 0.275 is the midpoint of x1 and x2 (0.175 and 0.375), so this secret button sits
        // centered below the left pair.
        secretRect.center = new Vector2(Screen.width * 0.275f, row5);
        if (GUI.Button(secretRect, "Secret: Rafters", "guiButtonLevelSecret"))
        {
            // The "secret" suffix is what Start tests on return to reopen this grid.
            levelToLoad = "1_1_secret";
            canLoad = true;
        }

        // Levels 1_9 to 1_15 fill the right-hand column pair in the same row order.
        buttonRect.center = new Vector2(x3, row1);
        if (GUI.Button(buttonRect, "Escape from Sword Rock", "guiButtonLevel"))
        {
            levelToLoad = "1_9";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x4, row1);
        if (GUI.Button(buttonRect, "Windmills", "guiButtonLevel"))
        {
            levelToLoad = "1_10";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x3, row2);
        if (GUI.Button(buttonRect, "Artillery Range", "guiButtonLevel"))
        {
            levelToLoad = "1_11";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x4, row2);
        if (GUI.Button(buttonRect, "Princess' Chambers", "guiButtonLevel"))
        {
            levelToLoad = "1_12";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x3, row3);
        if (GUI.Button(buttonRect, "Between Towers", "guiButtonLevel"))
        {
            levelToLoad = "1_13";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x4, row3);
        if (GUI.Button(buttonRect, "Plushkin's Workshop", "guiButtonLevel"))
        {
            levelToLoad = "1_14";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x3, row4);
        if (GUI.Button(buttonRect, "Plushkin's Tower", "guiButtonLevel"))
        {
            levelToLoad = "1_15";
            canLoad = true;
        }

        // 0.7175 is the midpoint of x3 and x4 (0.6175 and 0.8175), centering this button under the
        // right pair.
        secretRect.center = new Vector2(Screen.width * 0.7175f, row5);
        if (GUI.Button(secretRect, "Secret: Belfry", "guiButtonLevelSecret"))
        {
            levelToLoad = "1_2_secret";
            canLoad = true;
        }

        // Plays the confirm sound and starts the delayed fade-to-load for the name stored in
        // levelToLoad.
        if (canLoad)
        {
            canLoad = false;
            AudioSource.PlayClipAtPoint(sfxAffirm, transform.position);
            StartCoroutine(fFadeToLoadLevel(1f));
        }
    }

    /// <summary>
    /// Fs the do act2.
    /// </summary>
    public void fDoAct2()
    {
        GUI.color = new Color(1, 1, 1, 1);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), actSelectBackground);
        GUI.Label(new Rect(Screen.width * 0.05f, 10, Screen.width * 0.2f, Screen.height * 0.1f), "Act 2", "guiHeaderText");
        const float levelWidth = 0.2f;
        const float levelHeight = 0.15f;

        var canLoad = false;

        if (GUI.Button(new Rect(Screen.width * 0.63f, 5, Screen.width * 0.2f, Screen.height * 0.1f), "Back", "guiButtonEmpty"))
        {
            AudioSource.PlayClipAtPoint(sfxDeny, transform.position);
			PlayEffectAtLastPosition();
            mode = titleMode.cActSelect;
        }

        // Same grid layout as Act 1. Its right-hand columns are written inline at 0.6175 and
        // 0.8175 of the width.
        var buttonRect = new Rect(0, 0, Screen.width * levelWidth, Screen.height * levelHeight);
        var secretRect = new Rect(0, 0, Screen.width * 0.2f, Screen.height * 0.15f);
        var row1 = Screen.height * 0.22f;
        var row2 = Screen.height * 0.37f;
        var row3 = Screen.height * 0.52f;
        var row4 = Screen.height * 0.67f;
        var row5 = Screen.height * 0.82f;

        var x1 = Screen.width * 0.175f;
        var x2 = Screen.width * 0.375f;

        buttonRect.center = new Vector2(x1, row1);
        if (GUI.Button(buttonRect, "Balconies", "guiButtonLevel"))
        {
            levelToLoad = "2_1";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x2, row1);
        if (GUI.Button(buttonRect, "Stables", "guiButtonLevel"))
        {
            levelToLoad = "2_2";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x1, row2);
        if (GUI.Button(buttonRect, "Barracks", "guiButtonLevel"))
        {
            levelToLoad = "2_3";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x2, row2);
        if (GUI.Button(buttonRect, "Chimney", "guiButtonLevel"))
        {
            levelToLoad = "2_4";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x1, row3);
        if (GUI.Button(buttonRect, "Main Hall", "guiButtonLevel"))
        {
            levelToLoad = "2_5";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x2, row3);
        if (GUI.Button(buttonRect, "Throne Room", "guiButtonLevel"))
        {
            levelToLoad = "2_6";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x1, row4);
        if (GUI.Button(buttonRect, "King Challenge", "guiButtonLevel"))
        {
            levelToLoad = "2_7";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x2, row4);
        if (GUI.Button(buttonRect, "Royal Wall", "guiButtonLevel"))
        {
            levelToLoad = "2_8";
            canLoad = true;
        }


        // Centered under the left column pair, the same position as the Act 1 secret button.
        secretRect.center = new Vector2(Screen.width * 0.275f, row5);
        if (GUI.Button(secretRect, "Secret: Plushkin's Machine", "guiButtonLevelSecret"))
        {
            // Start tests for "secret" before "1_", which keeps this name in Act 2 on return.
            levelToLoad = "2_1_secret";
            canLoad = true;
        }


        buttonRect.center = new Vector2(Screen.width * 0.6175f, row1);
        if (GUI.Button(buttonRect, "Plushkin Industries", "guiButtonLevel"))
        {
            levelToLoad = "2_9";
            canLoad = true;
        }

        buttonRect.center = new Vector2(Screen.width * 0.8175f, row1);
        if (GUI.Button(buttonRect, "Queen's Chambers", "guiButtonLevel"))
        {
            levelToLoad = "2_10";
            canLoad = true;
        }

        buttonRect.center = new Vector2(Screen.width * 0.6175f, row2);
        if (GUI.Button(buttonRect, "Garden Entrance", "guiButtonLevel"))
        {
            levelToLoad = "2_11";
            canLoad = true;
        }

        buttonRect.center = new Vector2(Screen.width * 0.8175f, row2);
        if (GUI.Button(buttonRect, "Royal Gardens", "guiButtonLevel"))
        {
            levelToLoad = "2_12";
            canLoad = true;
        }

        buttonRect.center = new Vector2(Screen.width * 0.6175f, row3);
        if (GUI.Button(buttonRect, "Queen Challenge", "guiButtonLevel"))
        {
            levelToLoad = "2_13";
            canLoad = true;
        }

        buttonRect.center = new Vector2(Screen.width * 0.8175f, row3);
        if (GUI.Button(buttonRect, "Cloudreach Cathedral", "guiButtonLevel"))
        {
            levelToLoad = "2_14";
            canLoad = true;
        }

        buttonRect.center = new Vector2(Screen.width * 0.6175f, row4);
        if (GUI.Button(buttonRect, "Wedding Hall", "guiButtonLevel"))
        {
            levelToLoad = "2_15";
            canLoad = true;
        }

        // Centered under the right column pair.
        secretRect.center = new Vector2(Screen.width * 0.7175f, row5);
        if (GUI.Button(secretRect, "Secret: Royal Rafters", "guiButtonLevelSecret"))
        {
            levelToLoad = "2_2_secret";
            canLoad = true;
        }


        if (canLoad)
        {
            canLoad = false;
            AudioSource.PlayClipAtPoint(sfxAffirm, transform.position);
            StartCoroutine(fFadeToLoadLevel(1f));
        }
    }

    /// <summary>
    /// Fs the do act3.
    /// </summary>
    public void fDoAct3()
    {
        GUI.color = new Color(1, 1, 1, 1);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), actSelectBackground);
        GUI.Label(new Rect(Screen.width * 0.05f, 10, Screen.width * 0.2f, Screen.height * 0.1f), "Act 3", "guiHeaderText");
        const float levelWidth = 0.2f;
        const float levelHeight = 0.15f;

        var canLoad = false;

        if (GUI.Button(new Rect(Screen.width * 0.63f, 5, Screen.width * 0.2f, Screen.height * 0.1f), "Back", "guiButtonEmpty"))
        {
            AudioSource.PlayClipAtPoint(sfxDeny, transform.position);
			PlayEffectAtLastPosition();
            mode = titleMode.cActSelect;
        }

        // Act 3 uses only the first row, with two cells in the left column pair.
        var buttonRect = new Rect(0, 0, Screen.width * levelWidth, Screen.height * levelHeight);
        var row1 = Screen.height * 0.22f;

        var x1 = Screen.width * 0.175f;
        var x2 = Screen.width * 0.375f;

        buttonRect.center = new Vector2(x1, row1);
        if (GUI.Button(buttonRect, "Castle Slime", "guiButtonLevel"))
        {
            // A level named under the "3_" prefix. The challenge beside it is "4_1", and Start
            // routes both prefixes back to this grid.
            levelToLoad = "3_11";
            canLoad = true;
        }

        buttonRect.center = new Vector2(x2, row1);
        if (GUI.Button(buttonRect, "Castle Slime Challenge", "guiButtonLevel"))
        {
            levelToLoad = "4_1";
            canLoad = true;
        }

        // Same delayed load as the other grids, for whichever name the last clicked button stored.
        if (canLoad)
        {
            canLoad = false;
            AudioSource.PlayClipAtPoint(sfxAffirm, transform.position);
            StartCoroutine(fFadeToLoadLevel(1f));
        }
    }

    /// <summary>
    /// Fs the sig logo complete.
    /// </summary>
    /// <returns>The sig logo complete.</returns>
    /// <param name="duration">Duration.</param>
    private IEnumerator fSigLogoComplete(float duration)
    {
        // Waits, then switches to the main menu. The splash stays visible until the next GUI event
        // draws the new mode.
        yield return new WaitForSeconds(duration);
        mode = titleMode.cMainMenu;
    }

    /// <summary>
    /// Fs the snoring.
    /// </summary>
    private void fSnoring()
    {
        // Starts a clip only when all three are silent, so the snores never overlap and follow
        // each other in turn.
        if (!snoring1.isPlaying && !snoring2.isPlaying && !snoring3.isPlaying)
        {
            switch (snoring)
            {
                case 1:
                    snoring1.Play();
                    break;
                case 2:
                    snoring2.Play();
                    break;
                case 3:
                    snoring3.Play();
                    break;
            }
            // Cycles 3 → 1 → 2 → 3. The wrap keeps the index inside the cases handled by the
            // switch above.
            snoring++;
            if (snoring > 3)
            {
                snoring = 1;
            }
        }
    }

    /// <summary>
    /// Fs the fade to load level.
    /// </summary>
    /// <returns>The fade to load level.</returns>
    /// <param name="f">Delay in seconds.</param>
    public IEnumerator fFadeToLoadLevel(float f)
    {
        // The delay lets the confirm sound play before the fade starts; every grid passes 1
        // second.
        yield return new WaitForSeconds(f);
        // Sets the inherited fade duration to 1 before the fade-out begins.
        mFadeTime = 1;
        // The music fade (0.75 s) and the camera rise (3 s) run as their own coroutines alongside
        // the screen fade.
        StartCoroutine(fFadeOutAudio(tspMusic, 0.75f));
        StartCoroutine(fLerpCameraUpward());
        // fLoadLevel is handed to the base class's fade-out here instead of being called directly.
        fBeginFadeOut(fLoadLevel);
    }

    /// <summary>
    /// Fs the enable bats.
    /// </summary>
    /// <returns>The enable bats.</returns>
    public IEnumerator fEnableBats()
    {
        // Bats appear only 15 seconds after the background starts, not at once.
        yield return new WaitForSeconds(15f);
        spawnerBat.fEnable(true);
    }

    /// <summary>
    /// Fs the fade out audio.
    /// </summary>
    /// <returns>The fade out audio.</returns>
    /// <param name="audioToFade">Audio to fade.</param>
    /// <param name="duration">Duration.</param>
    public IEnumerator fFadeOutAudio(AudioSource audioToFade, float duration)
    {
        // The starting volume is captured once, so each step interpolates from that value and not
        // from the last step's result.
        float volume = audioToFade.volume;
        float currentTime = 0;

        // Example with duration 0.75 and 60 fps: about 45 steps lower the volume. The last step
        // can stop short of 0, so Stop ends the sound.
        while (currentTime <= duration)
        {
            audioToFade.volume = Mathf.Lerp(volume, 0, currentTime / duration);
            currentTime += Time.deltaTime;
            yield return null;
        }
        audioToFade.Stop();
    }

    /// <summary>
    /// Fs the lerp camera upward.
    /// </summary>
    /// <returns>The lerp camera upward.</returns>
    public IEnumerator fLerpCameraUpward()
    {
        var lerp = 0f;
        var duration = 3f;
        // Moves the camera from its saved start toward 5 units higher over 3 seconds. The loop
        // exits when lerp reaches 1 without a final assignment, so it stops on the last step below
        // 1.
        while (lerp < 1)
        {
            tspCamera.transform.position = Vector3.Lerp(cameraPosition, cameraPosition + new Vector3(0, 5f, 0), lerp);
            lerp += Time.deltaTime / duration;
            yield return null;
        }
    }

    /// <summary>
    /// Fs the main menu ticker.
    /// </summary>
    public void fMainMenuTicker()
    {
        // A strip across the bottom, from 87.5% to 97.5% of the screen height, darkened with the
        // inherited blackout texture at 25% alpha.
        var tickerRect = new Rect(0, Screen.height * 0.875f, Screen.width, Screen.height * 0.1f);
        GUI.color = new Color(1, 1, 1, 0.25f);
        GUI.DrawTexture(tickerRect, mBlackoutTexture);
        // Starts the cycling routine lazily on the first menu draw. The flag keeps later draws
        // from starting duplicates.
        if (!tickerRunning)
        {
            tickerRunning = true;
            StartCoroutine(fMainMenuTickerRoutine());
        }
        // The routine drives tickerAlpha, and this draw only reads it. GUI.color is left at this
        // alpha for whatever is drawn next.
        GUI.color = new Color(1, 1, 1, tickerAlpha);
        GUI.Label(tickerRect, tickerMessage, "guiTicker");
    }

    /// <summary>
    /// Fs the main menu ticker routine.
    /// </summary>
    /// <returns>The main menu ticker routine.</returns>
    public IEnumerator fMainMenuTickerRoutine()
    {
        var lerp = 0f;

        // The mode is checked only after a full pass through every message. One pass of five
        // messages at 6 s each takes about 30 s, so the routine can outlive the main menu by that
        // long.
        while (mode == titleMode.cMainMenu)
        {
            foreach (var t in tickerMessages)
            {
                tickerMessage = t;
                lerp = 0f;
                while (lerp < 1)
                {
                    tickerAlpha = Mathf.Lerp(0, 1, lerp);
                    // Each fade lasts tickerTransitionTime × 0.5 seconds, 0.5 s by default.
                    lerp += Time.deltaTime / (tickerTransitionTime * 0.5f);
                    yield return null;
                }
                // Snaps to fully visible, because the loop above stops at the last lerp below 1.
                tickerAlpha = 1;
                yield return new WaitForSeconds(tickerDisplayTime);
                lerp = 0f;
                while (lerp < 1)
                {
                    tickerAlpha = Mathf.Lerp(1, 0, lerp);
                    lerp += Time.deltaTime / (tickerTransitionTime * 0.5f);
                    yield return null;
                }
                tickerAlpha = 0;
            }

            // Yields once per pass so the outer loop gives way to the next frame before checking
            // the mode again.
            yield return null;
        }
        // Cleared only once the loop ends, so returning to the menu before then does not start a
        // second routine.
        tickerRunning = false;
    }

    /// <summary>
    /// Fs the load level.
    /// </summary>
    public void fLoadLevel()
    {
        // Loads the scene by the name stored by the last level button.
        Application.LoadLevel(levelToLoad);
    }
}
