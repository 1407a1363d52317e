/// <summary>
/// Tutorial with its data, a finish callback and a self reset.
/// </summary>
public interface ITutorial
{
    TutorialData Data { get; set; }

    System.Action onFinished { get; set; }

    void ResetSelf();
}
