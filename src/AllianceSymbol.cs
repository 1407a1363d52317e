using UnityEngine;

/// <summary>
/// An alliance's symbol, drawn from three layers. The symbol code holds the number of each layer
/// in two decimal digits: background * 10000 + pattern * 100 + emblem, so 20315 is background 2,
/// pattern 3, emblem 15.
/// </summary>
public class AllianceSymbol : MonoBehaviour
{
    private const string TEXTURE_PATH = "Texture/AllianceSymbol/";

    public UITexture background;
    public UITexture pattern;
    public UITexture emblem;

    public long SymbolCode { get; private set; }

    public void SetSymbols(long code)
    {
        SymbolCode = code;
        BuilderFactory.Instance.HandyBuild(background, TEXTURE_PATH + "background_" + (code / 10000 % 100), null);
        BuilderFactory.Instance.HandyBuild(pattern, TEXTURE_PATH + "pattern_" + (code / 100 % 100), null);
        BuilderFactory.Instance.HandyBuild(emblem, TEXTURE_PATH + "emblem_" + (code % 100), null);
    }
}
