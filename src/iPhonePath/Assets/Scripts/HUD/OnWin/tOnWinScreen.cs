/*
 * Runs the level win screen. When pushed, it broadcasts the next level's stats under
 * "nextLevelUnlocked" and enables the panel loader. Its buttons either return to the level map or
 * restart the scene.
 */
using System;
using UnityEngine;

public class tOnWinScreen : tScreen
{
  public const string cExitButton = "exit_button";
  public const string cReplayButton = "replay_button";
  public const string cNextButton = "next_button";
  public const string cNextLevelUnlocked = "nextLevelUnlocked";
  [SerializeField]
  private panelLoader panelLoaderComponent;
  private tSceneScript mSceneScript;
  private tLevelTable mLevelTable;

  protected override void Awake()
  {
    base.Awake();
    this.mLevelTable = tGame.Instance.LevelTable;
    this.mSceneScript = UnityEngine.Object.FindObjectOfType(typeof (tSceneScript)) as tSceneScript;
    if ((UnityEngine.Object) this.mSceneScript == (UnityEngine.Object) null)
      Quamebex.tLogger.fLogError(this.gameObject, "tOnWinScreen::Awake( ) - tSceneScript object could not be found in scene!");
    // An inspector-assigned panelLoader is kept; only when none is set is one fetched from this
    // game object.
    if (!((UnityEngine.Object) this.panelLoaderComponent == (UnityEngine.Object) null))
      return;
    this.panelLoaderComponent = this.gameObject.GetComponent<panelLoader>();
  }

  public override void fOnPushed(bool animate)
  {
    base.fOnPushed(animate);
    // Expects CurrentSceneStats to be set when the screen is pushed, since fUnlockNextLevel reads
    // its next act and level ids.
    this.fUnlockNextLevel(tGame.Instance.CurrentSceneStats);
    this.panelLoaderComponent.enabled = true;
  }

  public override void fOnPopped(bool animate)
  {
    base.fOnPopped(animate);
  }

  private void fUnlockNextLevel(tLevelStats currentLevel)
  {
    // Sends the next level's table entry to listeners of "nextLevelUnlocked", looked up by the
    // current level's next act and level ids.
    nMessenger.tMessenger<tLevelStats>.fInvoke("nextLevelUnlocked", this.mLevelTable.fGetLevelStats(currentLevel.NextLevelActId, currentLevel.NextLevelId));
  }

  private void fOnClickEvent(tScreenButton button)
  {
    // Exit and next both load LevelMap, and replay restarts the current scene; unknown ids do
    // nothing.
    if (button.fGetButtonId() == "exit_button")
      tGame.Instance.fLoadScene("LevelMap");
    else if (button.fGetButtonId() == "replay_button")
      tGame.Instance.fRestartScene();
    else if (button.fGetButtonId() == "next_button")
      tGame.Instance.fLoadScene("LevelMap");
  }

  [Serializable]
  public class tWidgets
  {
    public UILabel mTimeLabel;
    public UISprite mStarSprite;
    public UILabel mGemCountLabel;
  }
}
