/*
 * Moves a bird model in a straight line across the tile camera's view. Initialize converts the
 * world start and end points into the camera's local space, takes the unit direction between them,
 * and turns the root node to match the path. Update then writes the position and advances it by
 * m_Speed units per second. Initialize must run before the first Update, because the camera and
 * direction are set only there.
 */
using UnityEngine;

public class Bird : MonoBehaviour
{
    public GameObject   m_RootNode;
    private Camera      m_Camera;
    private Vector3     m_Start;
    private Vector3     m_End;
    private Vector3     m_Direction;
    private Vector3     m_Position;

    public float        m_Speed = 2000.0f;

    public void Initialize(Vector3 start, Vector3 end)
    {
        m_Camera    = UI.UIManager.inst.tileCamera.GetComponent<Camera>();
        // Start, end and position are in camera-local space and are written as localPosition, so
        // the bird's parent is expected to share that frame.
        m_Start     = m_Camera.transform.InverseTransformPoint(start);
        m_End       = m_Camera.transform.InverseTransformPoint(end);
        m_Direction = Vector3.Normalize(m_End - m_Start);
        m_Position  = m_Start;

        UpdateRotation(start, end);
        UpdatePosition();
    }

    void Update()
    {
        UpdatePosition();
        // The position is written before it is stepped, so each frame shows the previous step;
        // m_End only sets the direction and does not stop the motion.
        m_Position += m_Direction * m_Speed * Time.deltaTime;
    }

    private void UpdatePosition()
    {
        transform.localPosition = m_Position;
    }

    private void UpdateRotation(Vector3 start, Vector3 end)
    {
        Vector3 forward = m_Camera.transform.forward;
        Ray outRay      = new Ray(start, forward);
        Ray inRay       = new Ray(end, forward);

        Vector3 nomral  = m_RootNode.transform.TransformDirection(Vector3.up);
        Vector3 pointOnPlane = m_RootNode.transform.TransformPoint(Vector3.left);         
        Plane xyPlane = new Plane(nomral, pointOnPlane);

        float enter      = 0.0f;
        // The Raycast result is ignored; a ray parallel to the plane gets enter 0, so its point
        // falls back to the ray's origin.
        xyPlane.Raycast(outRay, out enter);
        start = outRay.GetPoint(enter);

        xyPlane.Raycast(inRay, out enter);
        end = inRay.GetPoint(enter);

        // With Y flattened, the look direction points from the projected end back toward the
        // start, and the yaw is then offset by -45 degrees.
        forward     = start - end;
        forward.y   = 0.0f;

        var rotation= Quaternion.LookRotation(forward);
        var euler   = rotation.eulerAngles;
        euler.y    -= 45.0f;

        m_RootNode.transform.localRotation = Quaternion.Euler(euler);
    }

}
