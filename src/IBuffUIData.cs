/// <summary>
/// Buff display data with text, icon, raw data, and queries for progress, remaining time and
/// running state.
/// </summary>
public interface IBuffUIData
{
    string Icon { get; set; }

    string Name { get; set; }

    string IconPath { get; set; }

    string Desc { get; set; }

    object Data { get; set; }

    void Refresh();

    float GetProgressValue();

    long RemainTime();

    bool IsRunning();
}
