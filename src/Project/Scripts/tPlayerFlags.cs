/// <summary>
/// Holds the string names of per-player flags as constants, plus one helper that builds a flag name
/// from an act and a group. tPlayer.fGetFlag and fSetFlag take a flag name string. The constant's
/// text reaches them, not its identifier, so renaming an identifier keeps the same flag, while
/// editing a value changes the name that is looked up. Most names are fixed;
/// cTutorialZCoinDescription and fProgressGateFormat produce names at run time. Because these are
/// const, their values are copied into the code that uses them when that code is compiled.
/// </summary>
public static class  tPlayerFlags
{
    /// <summary>
    /// Each value here is its identifier without the leading c. Most constants in this class follow
    /// that pattern; the slot machine names further down do not.
    /// </summary>
    public const string cEarnedSword            = "EarnedSword";
    public const string cEarnedPlushkin         = "EarnedPlushkin";
    public const string cEarnedQueen            = "EarnedQueen";

    /// <summary>
    /// These are plain names like the rest; nothing in this class links them to the Facebook login
    /// handlers in tPlayer.
    /// </summary>
    public const string cFacebookId             = "FacebookId";
    public const string cFacebookPrizeAwarded   = "FacebookPrizeAwarded";

    /// <summary>
    /// MiniTutorial values form numbered series with two-digit suffixes. A series name without a
    /// number, such as cMiniTutorialKingChallenge next to cMiniTutorialKingChallenge02, is its own
    /// name, not another spelling of 01.
    /// </summary>
    public const string cMiniTutorialSwordRock = "MiniTutorialSwordRock";
    public const string cMiniTutorialPlushkin = "MiniTutorialPlushkin";
    public const string cMiniTutorialBruteBoss = "MiniTutorialBruteBoss";
    public const string cMiniTutorialKingChallenge = "MiniTutorialKingChallenge";
    public const string cMiniTutorialKingChallenge02 = "MiniTutorialKingChallenge02";
    public const string cMiniTutorialQueenChallenge = "MiniTutorialQueenChallenge";
    public const string cMiniTutorialWakeQueen = "MiniTutorialWakeQueen";
    public const string cMiniTutorialCannon = "MiniTutorialCannon";
    public const string cMiniTutorialThrone01 = "MiniTutorialThrone01";
    public const string cMiniTutorialThrone02 = "MiniTutorialThrone02";

    public const string cMiniTutorialQueenTease01 = "MiniTutorialQueenTease01";
    public const string cMiniTutorialQueenTease02 = "MiniTutorialQueenTease02";
    public const string cMiniTutorialQueenTease03 = "MiniTutorialQueenTease03";
    public const string cMiniTutorialQueenTease04 = "MiniTutorialQueenTease04";
    public const string cMiniTutorialUnlockQueenTease = "MiniTutorialUnlockQueenTease";
    public const string cMiniTutorialQueenAbilityLocked = "MiniTutorialQueenAbilityLocked";
    public const string cMiniTutorialQueenAbilityUnlocked = "MiniTutorialQueenAbilityUnlocked";
    public const string cMiniTutorialQueenInstructions01 = "MiniTutorialQueenInstructions01";
    public const string cMiniTutorialQueenInstructions02 = "MiniTutorialQueenInstructions02";

    public const string cMiniTutorialStars = "MiniTutorialStars";
    public const string cMiniTutorialMagic = "MiniTutorialMagic";
    public const string cMiniTutorialMagicJewels = "MiniTutorialMagicJewels";
    public const string cMiniTutorialDragPanel = "MiniTutorialDragPanel";
    public const string cMiniTutorialMagicRing01 = "MiniTutorialMagicRing01";
    public const string cMiniTutorialMagicRing02 = "MiniTutorialMagicRing02";
    public const string cMiniTutorialMagicRing03 = "MiniTutorialMagicRing03";
    public const string cMiniTutorialMagicRing04 = "MiniTutorialMagicRing04";
    public const string cMiniTutorialMagicRing05 = "MiniTutorialMagicRing05";

    public const string cMiniTutorialKingTease01 = "MiniTutorialKingTease01";
    public const string cMiniTutorialKingTease02 = "MiniTutorialKingTease02";
    public const string cMiniTutorialKingTease03 = "MiniTutorialKingTease03";
    public const string cMiniTutorialKingTease04 = "MiniTutorialKingTease04";
    public const string cMiniTutorialKingTease05 = "MiniTutorialKingTease05";
    /// <summary>
    /// The 01b and 02b names are distinct from KingTease01 and KingTease02 above.
    /// </summary>
    public const string cMiniTutorialKingTease01b = "MiniTutorialKingTease01b";
    public const string cMiniTutorialKingTease02b = "MiniTutorialKingTease02b";
    public const string cMiniTutorialKingUnlocked = "MiniTutorialKingUnlocked";

    public const string cMiniTutorialKnightTalk01 = "MiniTutorialKnightTalk01";
    public const string cMiniTutorialKnightTalk02 = "MiniTutorialKnightTalk02";
    public const string cMiniTutorialKnightTalk03 = "MiniTutorialKnightTalk03";

    public const string cMiniTutorialPrincessKidnap01 = "MiniTutorialPrincessKidnap01";
    public const string cMiniTutorialPrincessKidnap02 = "MiniTutorialPrincessKidnap02";

    public const string cMiniTutorialChests = "MiniTutorialChests";
    public const string cMiniTutorialCathedralDialogue01 = "MiniTutorialCathedralDialogue01";
    public const string cMiniTutorialCathedralDialogue02 = "MiniTutorialCathedralDialogue02";

    public const string cMiniTutorialSidneyIntro = "MiniTutorialSidneyIntro";

    public const string cMiniTutorialFlyingMachine01 = "MiniTutorialFlyingMachine01";
    public const string cMiniTutorialFlyingMachine02 = "MiniTutorialFlyingMachine02";

    public const string cMiniTutorialActOneOutro01 = "MiniTutorialActOneOutro01";
    public const string cMiniTutorialActOneOutro02 = "MiniTutorialActOneOutro02";

    public const string cMiniTutorialWorkshop01 = "MiniTutorialWorkshop01";
    public const string cMiniTutorialWorkshop02 = "MiniTutorialWorkshop02";

    public const string cMiniTutorialEnemyIntro = "MiniTutorialEnemyIntro";

    public const string cMiniTutorialStableHint = "MiniTutorialStableHint";
    public const string cMiniTutorialWind = "MiniTutorialWind";
    public const string cMiniTutorialPitIntro = "MiniTutorialPitIntro";
    public const string cMiniTutorialPit = "MiniTutorialPit";

    public const string cMiniTutorialSlimeKnight = "MiniTutorialSlimeKnight";
    public const string cMiniTutorialGardenCourtGate = "MiniTutorialGardenCourtGate";
    public const string cMiniTutorialKingAttack = "MiniTutorialKingAttack";
    public const string cMiniTutorialBrute = "MiniTutorialBrute";
    public const string cMiniTutorialChains = "MiniTutorialChains";
    public const string cMiniTutorialClothesLines = "MiniTutorialClothesLines";
    public const string cMiniTutorialCathedralHint01 = "MiniTutorialCathedralHint01";
    public const string cMiniTutorialCathedralHint02 = "MiniTutorialCathedralHint02";
    public const string cMiniTutorialIndustriesSteam = "MiniTutorialIndustriesSteam";

    public const string cMiniTutorialSlimeBat = "MiniTutorialSlimeBat";

    public const string cMiniTutorialActThreeOpening01 = "MiniTutorialActThreeOpening01";
    public const string cMiniTutorialActThreeOpening02 = "MiniTutorialActThreeOpening02";
    public const string cMiniTutorialActThreeOutro01 = "MiniTutorialActThreeOutro01";
    public const string cMiniTutorialActThreeOutro02 = "MiniTutorialActThreeOutro02";
    public const string cMiniTutorialActThreeOutro03 = "MiniTutorialActThreeOutro03";
    public const string cMiniTutorialActThreeOutro04 = "MiniTutorialActThreeOutro04";
    public const string cMiniTutorialActThreeOutro05 = "MiniTutorialActThreeOutro05";
    public const string cMiniTutorialActThreeOutro06 = "MiniTutorialActThreeOutro06";
    public const string cMiniTutorialActThreeOutro07 = "MiniTutorialActThreeOutro07";

    public const string cMiniTutorialGalleryPicture01 = "MiniTutorialGalleryPicture01";
    public const string cMiniTutorialGalleryPicture02 = "MiniTutorialGalleryPicture02";
    public const string cMiniTutorialGalleryPicture03 = "MiniTutorialGalleryPicture03";
    public const string cMiniTutorialPanelLeaves = "MiniTutorialPanelLeaves";
    public const string cMiniTutorialSlimePlants = "MiniTutorialSlimePlants";
    public const string cMiniTutorialSlimeSpider = "MiniTutorialSlimeSpider";
    public const string cMiniTutorialFlippers = "MiniTutorialFlippers";

    /// <summary>
    /// These cut scene names for the opening and the ends of acts 1 to 3 use Act and a digit,
    /// unlike the One and Three words in the MiniTutorial act names, so a lookup must match the
    /// exact spelling.
    /// </summary>
    public const string cOpeningCutScene = "OpeningCutScene";
    public const string cAct1EndCutScene = "Act1EndCutScene";
    public const string cAct2EndCutScene = "Act2EndCutScene";
    public const string cAct3EndCutScene = "Act3EndCutScene";

    /// <summary>
    /// This is a format string, not a finished name, and it needs string.Format with one argument.
    /// For example, string.Format(cTutorialZCoinDescription, 3) gives TutorialZCoinDescription_3.
    /// Passed unformatted, the literal {0} becomes part of the name.
    /// </summary>
    public const string cTutorialZCoinDescription = "TutorialZCoinDescription_{0}";

    /// <summary>
    /// These tutorial names have no Mini prefix. Several share a word with a MiniTutorial name,
    /// such as TutorialMagic and MiniTutorialMagic, and are still different flags.
    /// </summary>
    public const string cTutorialBasicMovement = "TutorialBasicMovement";
    public const string cTutorialCogs = "TutorialCogs";
    public const string cTutorialGems = "TutorialGems";
    public const string cTutorialIntro = "TutorialIntro";
    public const string cTutorialIntroCinematic = "TutorialIntroCinematic";
    public const string cTutorialLevers = "TutorialLevers";
    public const string cTutorialMagic = "TutorialMagic";
    public const string cTutorialMagicCollectable = "TutorialMagicCollectable";
    public const string cTutorialChests = "TutorialChests";
    public const string cTutorialPotions = "TutorialPotions";
    public const string cTutorialSlimeEnemy = "TutorialSlimeEnemy";
    public const string cTutorialStars = "TutorialStars";
    public const string cTutorialPlushkin = "TutorialPlushkin";
    public const string cTutorialQueen = "TutorialQueen";
    public const string cTutorialKing = "TutorialKing";
    public const string cTutorialChallengeLevels = "TutorialChallengeLevels";

    /// <summary>
    /// The identifiers say Start, Spin and Return, but the values are MiniTutorialSlotMachine01 to
    /// 03, so these values follow MiniTutorial naming even though the identifiers read as Tutorial
    /// names.
    /// </summary>
    public const string cTutorialSlotMachineStart = "MiniTutorialSlotMachine01";
    public const string cTutorialSlotMachineSpin = "MiniTutorialSlotMachine02";
    public const string cTutorialSlotMachineReturn = "MiniTutorialSlotMachine03";

    ///
    /// Generates a ProgressGate flag.
    /// 
    public static string  fProgressGateFormat(tLevelStats.tActId actId, tLevelStats.tGroupId groupId)
    {
        // string.Format writes an enum argument as its member name, or as its number when the
        // value has no named member. So an act named X and a group named Y give ProgressGateX_Y,
        // and renaming either enum member changes the flag name built from it.
        return string.Format("ProgressGate{0}_{1}", actId, groupId);
    }

} // tPlayerFlags
