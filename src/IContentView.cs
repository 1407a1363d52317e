/// <summary>
/// View that can be shown, hidden, cleared and disposed.
/// </summary>
public interface IContentView
{
    void Show();

    void Hide();

    void Clear();

    void Dispose();
}
