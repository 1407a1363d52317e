/// <summary>
/// Object with OnInitialize and OnFinalize lifecycle hooks.
/// </summary>
public interface IRecycle
{
    void OnInitialize();

    void OnFinalize();
}
