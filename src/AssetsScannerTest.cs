/*
 * Component that only fetches the scanner singleton at Start, which triggers database setup.
 */
using UnityEngine;

public class AssetsScannerTest : MonoBehaviour
{
    AssetsScanner _scanner;
    string _guid = string.Empty;

    void Start()
    {
        _scanner = AssetsScanner.Instance;
    }

    void OnDestroy()
    {
    }
}
