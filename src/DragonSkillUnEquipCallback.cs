/*
 * Declares a delegate that receives the long id of the unequipped dragon skill.
 */
using Ixnelix;
using Spine;
using Spine.Unity;
using THERULE;
using UnityEngine;

public delegate void OnDragonSkillUnEquipCallback(long skill_id);
