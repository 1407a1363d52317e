/*
 * Every frame, sets the target's shared material render queue to the source material's queue plus
 * m_Offset, keeping their draw order fixed.
 */
using UnityEngine;

public class U2DSpriteMeshRenderQueueOffset : MonoBehaviour
{
    public U2DSpriteMesh m_Source;

    public Renderer m_Target;

    public int m_Offset;

    private void Update()
    {
        if (this.m_Target != null && this.m_Source != null)
        {
            this.m_Target.sharedMaterial.renderQueue = this.m_Source.material.renderQueue + this.m_Offset;
        }
    }
}
