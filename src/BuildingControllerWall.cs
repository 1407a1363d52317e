/*
 * Wall building controller. It adds a wall-defense button to the circle menu, finds its "Crack"
 * child again each time the level is set, and always reports itself as not idle, so the idle-hint
 * check never picks it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingControllerWall : BuildingControllerNew
{
    public Transform crack;

    public override void AddActionButton(ref List<CityCircleBtnPara> ftl)
    {
        base.AddActionButton(ref ftl);

        CityCircleBtnPara cityCircleBtnPara = new CityCircleBtnPara(AtlasType.Gui_2, "icon_defend", "id_wall_defense", new EventDelegate(CitadelSystem.inst.OnWallDefensePressed), true);
        ftl.Add(cityCircleBtnPara);
    }

    public override void SetLevel(long value, bool loadanim = true)
    {
        base.SetLevel(value, loadanim);
        crack = FindGameObject(transform, "Crack");
    }

    /// <summary>
    /// Depth-first search of root and all its descendants by exact name. Returns the first match in
    /// child order, or null if none matches.
    /// </summary>
    private static Transform FindGameObject(Transform root, string name)
    {
        if (root.gameObject.name == name) return root;

        int childCount = root.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform child = root.GetChild(i);
            Transform result = FindGameObject(child, name);
            if (result != null) return result;
        }
        return null;
    }

    public override bool IsIdleState()
    {
        return false;
    }
}
