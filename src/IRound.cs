/// <summary>
/// One round of a dragon knight battle as the battle manager runs it: played once, ticked every
/// frame while it runs, and destroyed when the manager moves on. GUID tells the rounds apart.
/// </summary>
public interface IRound
{
    int GUID { get; set; }

    bool IsFinish { get; set; }

    bool IsRunning { get; set; }

    void Play();

    void Process();

    void Destroy();
}
