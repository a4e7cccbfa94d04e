/// <summary>
/// The achievements; Mision builds one button for each.
/// </summary>
public enum Achivement
{
    PassThreeStage,
    PassThreeStageNoUseContinue,
    PlayTurn,
    HitFruitIn1Turn,
    HitFruit,
    PassStage,
    HighScore,
    LevelUp
}
