/*
 * Declares a delegate that receives the long id of the equipped dragon skill.
 */
using Ixnelix;
using Spine;
using Spine.Unity;
using THERULE;
using UnityEngine;

public delegate void OnDragonSkillEquipCallback(long skill_id);
