/// <summary>
/// Platform image source, initialized with an ImageImporter, that picks or captures an image of a
/// requested size, given a URL and token.
/// </summary>
public interface IPlatformImageImporter
{
    void init(ImageImporter imageImporter);

    void requestPickImage(int requestWidth, int requestHeight, string url, string token);

    void requestCaptureImage(int requestWidth, int requestHeight, string url, string token);
}
