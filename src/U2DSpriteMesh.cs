using UnityEngine;

/// <summary>
/// A sprite drawn as a mesh; material is the material it is drawn with.
/// </summary>
public class U2DSpriteMesh : MonoBehaviour
{
    public Material material;
}
