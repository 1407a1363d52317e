using System;
using UnityEngine;

/// <summary>
/// 技能特效事件定义
/// </summary>

public delegate void SkillEffectEventHandler(SkillEffectEvent.Type type, object param);
