/*
 * Animates a pump prop: gears and wheels spin, three gauge pins swing and three bellows pistons
 * pump in a staggered sequence while mEnabled and mIsActive are both true. Turning it on with
 * fEnable eases a shared speed multiplier from 0 to 1 over the length of the start clip, then
 * switches both machinery sources to a looping machinery clip. Gauges and pistons scale their
 * speed by that multiplier, while the spin rate is fixed.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("SceneScripts/Props/tPlushkinPump")]
public class tPlushkinPump : tComponent {
    public GameObject plushkinPump;

    public GameObject animGear1;
    public GameObject animGear2;
    public GameObject animGear3;
    public GameObject animWheel1;
    public GameObject animWheel2;
    public GameObject animBelt;
    public GameObject animPiston1Bellow;
    public GameObject animPiston1Head;
    public Transform piston1Join;
    public GameObject animPiston2Bellow;
    public GameObject animPiston2Head;
    public Transform piston2Join;
    public GameObject animPiston3Bellow;
    public GameObject animPiston3Head;
    public Transform piston3Join;
    public GameObject animGaugePin1;
    public GameObject animGaugePin2;
    public GameObject animGaugePin3;

    public AudioClip clipBellow;
    public AudioClip clipMoveStart;
    public AudioClip clipMachinery;
    public AudioSource audioMachinery1;
    public AudioSource audioMachinery2;

    public bool mEnabled = false;
    public bool mIsActive = false;
    /// <summary>
    /// Changed only by fEaseInSpeedMultiplier. It stays 0.1 until then and keeps its last value
    /// across reactivation.
    /// </summary>
    private float mSpeedMultiplier = 0.1f;

    protected override void Start() {
        base.Start();
    }

    public void OnEnable() {
        mIsActive = true;

        // Reactivation restarts the loops and replays both sources with whatever clip they
        // currently hold. The speed ease-in is not rerun.
        if (mEnabled) {
            StartCoroutine(fSpinRoutine());
            StartCoroutine(fGaugeRoutine());
            StartCoroutine(fPistonRoutine());
            audioMachinery1.Play();
            audioMachinery2.Play();
        }
    }

    public void OnDisable() {
        mIsActive = false;
    }

    public void fEnable(bool shouldEnable) {
        if (shouldEnable && !mEnabled) {
            mEnabled = true;
            StartCoroutine(fEaseInSpeedMultiplier());
            StartCoroutine(fSpinRoutine());
            StartCoroutine(fGaugeRoutine());
            StartCoroutine(fPistonRoutine());
        } else if (!shouldEnable) {
            mEnabled = false;
        }
    }

    /// <summary>
    /// The ramp lasts as long as the start clip, e.g. a 3-second clip adds deltaTime / 3 per frame.
    /// Both sources play the start clip at pitch 0.85 during the ramp; afterwards they loop
    /// clipMachinery, still at 0.85.
    /// </summary>
    private IEnumerator fEaseInSpeedMultiplier() {
        float lerp = 0;
        float delay = clipMoveStart.length;

        audioMachinery1.pitch = audioMachinery2.pitch = 0.85f;
        audioMachinery2.clip = audioMachinery1.clip = clipMoveStart;
        audioMachinery1.Play();
        audioMachinery2.Play();


        while (lerp < 1) {
            mSpeedMultiplier = Mathf.SmoothStep(0, 1, lerp);
            lerp += Time.deltaTime / delay;
            yield return null;
        }

        audioMachinery1.Stop();
        audioMachinery2.Stop();

        audioMachinery2.clip = clipMachinery;
        audioMachinery1.clip = clipMachinery;
        audioMachinery1.loop = true;
        audioMachinery2.loop = true;

        audioMachinery1.Play();
        audioMachinery2.Play();
    }

    /// <summary>
    /// Starts the three pistons half a second apart so they pump out of phase. A piston started
    /// after fEnable(false) exits on its first check.
    /// </summary>
    private IEnumerator fPistonRoutine() {
        StartCoroutine(fPiston1Routine());
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(fPiston2Routine());
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(fPiston3Routine());
    }

    /// <summary>
    /// All parts turn 180 degrees per second about world Z, with gear 2 reversed. The speed
    /// multiplier is not applied here.
    /// </summary>
    private IEnumerator fSpinRoutine() {
        Vector3 turnRate = 180.0f * Vector3.forward;

        while (mEnabled && mIsActive) {
            animGear1.transform.Rotate(turnRate * Time.deltaTime, Space.World);
            animGear2.transform.Rotate(-turnRate * Time.deltaTime, Space.World);
            animGear3.transform.Rotate(turnRate * Time.deltaTime, Space.World);

            animWheel1.transform.Rotate(turnRate * Time.deltaTime, Space.World);
            animWheel2.transform.Rotate(turnRate * Time.deltaTime, Space.World);
            yield return null;
        }
    }

    /// <summary>
    /// lerp ping-pongs at 1.5 * mSpeedMultiplier per second, with Clamp01 making the 0 and 1
    /// turnaround tests exact. Pins 1 and 3 share one angle and pin 2 mirrors it, so the angles of
    /// pins 1 and 2 sum to 90.
    /// </summary>
    private IEnumerator fGaugeRoutine() {
        float lerp = 0;
        float rot1 = 0;
        float rot2 = 0;
        bool lerpingForward = true;

        while (mEnabled && mIsActive) {
            if (lerpingForward) {
                lerp += Time.deltaTime * 1.5f * mSpeedMultiplier;
            } else {
                lerp -= Time.deltaTime * 1.5f * mSpeedMultiplier;
            }
            lerp = Mathf.Clamp01(lerp);
            rot1 = Mathf.SmoothStep(0, 90, lerp);
            rot2 = -rot1 + 90;

            animGaugePin1.transform.eulerAngles = new Vector3(animGaugePin1.transform.eulerAngles.x, animGaugePin1.transform.eulerAngles.y, rot1);
            animGaugePin2.transform.eulerAngles = new Vector3(animGaugePin2.transform.eulerAngles.x, animGaugePin2.transform.eulerAngles.y, rot2);
            animGaugePin3.transform.eulerAngles = new Vector3(animGaugePin3.transform.eulerAngles.x, animGaugePin3.transform.eulerAngles.y, rot1);

            if (lerp == 0) {
                lerpingForward = true;
            } else if (lerp == 1) {
                lerpingForward = false;
            }
            yield return null;
        }
    }

    /// <summary>
    /// lerp starts at 1 and closes first, one stroke per second at full speed, and the bellows' Y
    /// scale follows SmoothStep from 1 down to 0.25 and back. The head is snapped to piston1Join
    /// every frame rather than computed. Each time lerp reaches 0, a one-shot bellows sound plays
    /// at quarter volume at the bellows.
    /// </summary>
    private IEnumerator fPiston1Routine() {
        float lerp = 1;
        float pistonScale = 1;
        bool lerpingClosed = true;

        while (mEnabled && mIsActive) {
            if (lerpingClosed) {
                lerp -= Time.deltaTime * mSpeedMultiplier;
            } else {
                lerp += Time.deltaTime * mSpeedMultiplier;
            }
            lerp = Mathf.Clamp01(lerp);

            pistonScale = Mathf.SmoothStep(0.25f, 1, lerp);

            animPiston1Bellow.transform.localScale = new Vector3(animPiston1Bellow.transform.localScale.x, pistonScale, animPiston1Bellow.transform.localScale.z);
            animPiston1Head.transform.position = piston1Join.position;


            if (lerp == 0) {
                lerpingClosed = false;
                AudioSource.PlayClipAtPoint(clipBellow, animPiston1Bellow.transform.position, 0.25f);
            } else if (lerp == 1) {
                lerpingClosed = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Runs the same cycle as piston 1, using the second bellows, head and join.
    /// </summary>
    private IEnumerator fPiston2Routine() {
        float lerp = 1;
        float pistonScale = 1;
        bool lerpingClosed = true;

        while (mEnabled && mIsActive) {
            if (lerpingClosed) {
                lerp -= Time.deltaTime * mSpeedMultiplier;
            } else {
                lerp += Time.deltaTime * mSpeedMultiplier;
            }
            lerp = Mathf.Clamp01(lerp);

            pistonScale = Mathf.SmoothStep(0.25f, 1, lerp);

            animPiston2Bellow.transform.localScale = new Vector3(animPiston2Bellow.transform.localScale.x, pistonScale, animPiston2Bellow.transform.localScale.z);
            animPiston2Head.transform.position = piston2Join.position;


            if (lerp == 0) {
                lerpingClosed = false;
                AudioSource.PlayClipAtPoint(clipBellow, animPiston2Bellow.transform.position, 0.25f);
            } else if (lerp == 1) {
                lerpingClosed = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Runs the same cycle as piston 1, using the third bellows, head and join.
    /// </summary>
    private IEnumerator fPiston3Routine() {
        float lerp = 1;
        float pistonScale = 1;
        bool lerpingClosed = true;

        while (mEnabled && mIsActive) {
            if (lerpingClosed) {
                lerp -= Time.deltaTime * mSpeedMultiplier;
            } else {
                lerp += Time.deltaTime * mSpeedMultiplier;
            }
            lerp = Mathf.Clamp01(lerp);

            pistonScale = Mathf.SmoothStep(0.25f, 1, lerp);

            animPiston3Bellow.transform.localScale = new Vector3(animPiston3Bellow.transform.localScale.x, pistonScale, animPiston3Bellow.transform.localScale.z);
            animPiston3Head.transform.position = piston3Join.position;


            if (lerp == 0) {
                lerpingClosed = false;
                AudioSource.PlayClipAtPoint(clipBellow, animPiston3Bellow.transform.position, 0.25f);
            } else if (lerp == 1) {
                lerpingClosed = true;
            }
            yield return null;
        }
    }
}
