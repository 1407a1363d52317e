/// <summary>
/// Job errors; the only value marks removing a job that does not exist.
/// </summary>
public enum JobError
{
    RemoveNonExistJob
}
