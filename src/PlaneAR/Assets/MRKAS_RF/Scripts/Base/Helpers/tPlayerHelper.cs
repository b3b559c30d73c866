/*
 * Builds player records in three ways: from the current player's saved progress, as a new player
 * at Act1 Level_1, or with a random position and random medals. The last two fill a per-level
 * score array with random scores and set the total score to their sum.
 */
using UnityEngine;
using System.Linq;

public static class tPlayerHelper
{
    private const int cMaxLevelScore = 7500;
    
    public static tPlayerData fCreateFromPlayerProgress()
    {
        var progressData = tGame.Instance.Player.fGetLevelProgressData();
        var progressionData = new tProgressionData(progressData.UnlockedActId,
                                                   progressData.UnlockedLevelId,
                                                   progressData.LevelScores.Sum(),
                                                   new tMedalData(0, 0, 0, 0),
                                                   progressData.LevelScores.ToArray());
        var playerData = new tPlayerData(tGame.Instance.Player.FacebookProfile.fGetId(), progressionData);

        return playerData;
    }

    public static tPlayerData fCreateNew(string id)
    {
        var medalData = new tMedalData(0, 0, 0, 0);
        var actId = tLevelStats.tActId.Act1;
        var levelId = tLevelStats.tLevelId.Level_1;
        // The score array's length is the level index that fGetLevelIndex returns for this
        // position.
        var levelCount = tLevelStatsExtension.fGetLevelIndex(actId, levelId);
        var score = 0;
        var scores = new int[levelCount];
        for (int i = 0; i < scores.Length; ++i)
        {
            // Integer Random.Range excludes its upper bound, so each score is between 1 and 7499.
            var randScore = Random.Range(1, cMaxLevelScore);
            scores[i] = randScore;
            score += randScore;
        }

        var progressionData = new tProgressionData(actId, levelId, score, medalData, scores);
        var playerData = new tPlayerData(id, progressionData);

        return playerData;
    }

    public static tPlayerData fCreateRandom(string id)
    {
        var medalData = new tMedalData(Random.Range(0, 50), Random.Range(0, 50), Random.Range(0, 50), Random.Range(0, 50));
        // The act is 0–5, the level 0–14 and each medal count 0–49, because the upper bounds are
        // exclusive.
        var actId = (tLevelStats.tActId) Random.Range(0, 6);
        var levelId = (tLevelStats.tLevelId) Random.Range(0, 15);
        var levelCount = tLevelStatsExtension.fGetLevelIndex(actId, levelId);
        var score = 0;
        var scores = new int[levelCount];
        for (int i = 0; i < scores.Length; ++i)
        {
            var randScore = Random.Range(1, cMaxLevelScore);
            scores[i] = randScore;
            score += randScore;
        }

        var progressionData = new tProgressionData(actId, levelId, score, medalData, scores);
        var playerData = new tPlayerData(id, progressionData);

        return playerData;
    }
}
