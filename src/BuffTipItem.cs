using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Buff tip item.
/// </summary>
public class BuffTipItem : MonoBehaviour
{
    /// <summary>
    /// 根面板
    /// </summary>
    [SerializeField] private UIPanel    _panelRoot;
    /// <summary>
    /// BUFF的图标显示
    /// </summary>
    [SerializeField] private UITexture  _textureBuffIcon;
    /// <summary>
    /// BUFF名称显示
    /// </summary>
    [SerializeField] private UILabel    _labelBuffName;
    [SerializeField] private UITable    _tableContainer;
    /// <summary>
    /// BUFF标签 淡入时间
    /// </summary>
    [SerializeField] private float      _fadeInTime = 0.5f;
    /// <summary>
    /// BUFF标签 淡出时间
    /// </summary>
    [SerializeField] private float      _fadeOutTime = 0.5f;
    /// <summary>
    /// BUFF显示时间
    /// </summary>
    [SerializeField] private float      _showTime = 1;

    /// <summary>
    /// 播放BUFF飘字
    /// </summary>
    /// <param name="iconPath">Icon path.</param>
    /// <param name="buffName">Buff name.</param>
    public void Play(string iconPath, string buffName)
    {
        BuilderFactory.Instance.HandyBuild(_textureBuffIcon, iconPath, null);
        _labelBuffName.text = buffName;
        // Repositioned after the icon and name change, so the table fits the new label.
        _tableContainer.repositionNow = true;
        _tableContainer.Reposition();

        // Stopping the earlier run restarts the fade and keeps that run from hiding this tip
        // partway through. Unity cannot start a coroutine on an inactive object, so the tip must
        // be active when Play is called.
        this.StopAllCoroutines();
        this.StartCoroutine(AnimationCoroutine());
    }

    /// <summary>
    /// BUFF标签 淡入 淡出 动画协程
    /// </summary>
    /// <returns>IEnumerator.</returns>
    IEnumerator AnimationCoroutine()
    {
        this.gameObject.SetActive(true);

        // Reset to 0 so the fade-in starts from invisible even after an interrupted run.
        _panelRoot.alpha = 0;
        TweenAlpha.Begin(_panelRoot.gameObject, _fadeInTime, 1, 0);

        // Waits for the fade-in plus the hold time. With the defaults that is 0.5 + 1 = 1.5 s,
        // then 0.5 s of fade-out, 2 s in all.
        yield return new WaitForSeconds(_fadeInTime + _showTime);

        TweenAlpha.Begin(_panelRoot.gameObject, _fadeOutTime, 0, 0);

        yield return new WaitForSeconds(_fadeOutTime);

        this.gameObject.SetActive(false);
    }
}
