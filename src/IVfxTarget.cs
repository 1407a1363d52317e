/*
 * Effect target that gives its own transform and transforms for named dummy points.
 */
using UnityEngine;

public interface IVfxTarget
{
    Transform transform { get; }

    Transform GetDummyPoint(string key);
}
