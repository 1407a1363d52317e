using UnityEngine;

/// <summary>
/// An alliance's symbol on the world map, drawn with sprites from the same three layers as the
/// screens' AllianceSymbol: the code holds background * 10000 + pattern * 100 + emblem.
/// </summary>
public class PVPAllianceSymbol : MonoBehaviour
{
    private const string TEXTURE_PATH = "Texture/AllianceSymbol/";

    public SpriteRenderer background;
    public SpriteRenderer pattern;
    public SpriteRenderer emblem;

    public int SymbolCode { get; private set; }

    public void SetSymbols(int code)
    {
        SymbolCode = code;
        SetSprite(background, TEXTURE_PATH + "background_" + (code / 10000 % 100));
        SetSprite(pattern, TEXTURE_PATH + "pattern_" + (code / 100 % 100));
        SetSprite(emblem, TEXTURE_PATH + "emblem_" + (code % 100));
    }

    private static void SetSprite(SpriteRenderer renderer, string path)
    {
        if (renderer != null)
        {
            renderer.sprite = AssetManager.Instance.HandyLoad(path, typeof(Sprite)) as Sprite;
        }
    }
}
