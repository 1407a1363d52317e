using UnityEngine;

/// <summary>
/// Drives the view of a march. Data describes what a march view shows: the troops, the march
/// record when there is one, and the path it moves along.
/// </summary>
public class MarchViewControler : MonoBehaviour
{
    public class Data
    {
        public DB.TroopsInfo troops;
        /// <summary>
        /// Null for a march made up only for display, such as one without a dragon in a cinematic.
        /// </summary>
        public DB.MarchData marchData;
        public Vector3 startPosition;
        public Vector3 endPosition;
        /// <summary>
        /// Where the march stops, which may be short of endPosition.
        /// </summary>
        public Vector3 moveTargetPosition;
        public float startTime;
        public float endTime;

        /// <summary>
        /// The unit direction from start to end.
        /// </summary>
        public Vector3 dirV3
        {
            get { return (endPosition - startPosition).normalized; }
        }
    }
}
