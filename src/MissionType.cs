/// <summary>
/// The daily missions; Mision draws three of them each day.
/// </summary>
public enum MissionType
{
    PlayEndGame,
    HitFruitIn1Turn,
    PassStageNoContinue,
    PassHighScore,
    HitFruit,
    PassStage,
    PlayChallenges
}
