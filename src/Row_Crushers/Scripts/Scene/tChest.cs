/*
 * Treasure chest that opens once when pressed. The OnPress(true) message or a direct fOpenChest
 * call disables the collider, plays an optional sound and starts a coroutine. That coroutine plays
 * the opening animation, waits half a clip length, tells the required tLootDropper to drop loot
 * and raises OnChestOpened. mOpened guards against a second opening.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The main data container for a chest. Drops loot on touch and plays the
/// chest opening animation.
/// </summary>
[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(tLootDropper))]
public class tChest : MonoBehaviour
{
    private const float cThrowTimePerGem = 0.1f;
    //--------------------------------------------------------------------------
    [SerializeField]
    private AudioClip mOpenSound;

    [SerializeField]
    private GameObject mChest;

    [SerializeField]
    private string mTablePath;

    [SerializeField]
    private GameObject mGemPhysicsPrefab;

    [SerializeField]
    private AudioClip mGemThrowSound;

    [SerializeField]
    private tBoostWorldAward mBoostAwardPrefab;

    [SerializeField]
    private AudioClip mBoostAwardSound;

    public event EventHandler<EventArgs> OnChestOpened;
    public event EventHandler<EventArgs> OnGemSpawned;

    //--------------------------------------------------------------------------
    private bool mOpened;

    private tLootDropper mLootDropper;
    //--------------------------------------------------------------------------
    public void fOpenChest()
    {
        // mOpened and the disabled collider together keep later presses from opening the chest
        // again.
        if (!mOpened)
        {
            mOpened = true;

            collider.enabled = false;

            if (mOpenSound != null)
            {
                AudioSource.PlayClipAtPoint(mOpenSound, transform.position);
            }

            StartCoroutine(fOpenChestRoutine());
        }
    }

    //--------------------------------------------------------------------------
    protected virtual void Start()
    {
        // Start assumes mChest has an Animation component with a clip named TreasureChest_idle.
        mChest.animation.Play("TreasureChest_idle");
        mLootDropper = GetComponent<tLootDropper>();
        if (mLootDropper == null)
        {
            Debug.LogError("tChest - No tLootDropper on chest [" + name + "].");
        }
    }

    //--------------------------------------------------------------------------
    protected virtual void OnPress(bool isDown)
    {
        if (!isDown)
        {
            return;
        }

        fOpenChest();
    }
    
    //--------------------------------------------------------------------------
    private IEnumerator fOpenChestRoutine()
    {
        if (mChest.animation != null)
        {
            mChest.animation.Play("Take 001");

            // Loot drops halfway through, e.g. a 2-second clip waits 1 second; the length comes
            // from animation.clip, the component's default clip.
            yield return new WaitForSeconds(mChest.animation.clip.length * 0.5f);
        }

        mLootDropper.fActivate();

        // The null check is needed because, unlike OnInputTriggered in tButton, this event has no
        // empty default handler.
        if (OnChestOpened != null)
        {
            OnChestOpened(this, new EventArgs());
        }
    }
}
