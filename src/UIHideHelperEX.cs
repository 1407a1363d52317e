/*
 * Each instance registers with UIHideHelperManager in Awake and unregisters in OnDestroy, so
 * manager-wide broadcasts reach it. Start records the resting local position. Hide and Show then
 * tween between it and a point deltaY higher over TweenDelta seconds, while QuickHide and
 * QuickShow jump there at once. With needAlpha, the same calls also fade the object and its direct
 * children and switch child buttons, animators, mesh renderers, particle systems and the optional
 * SpriteRenderColorTweener off or on. isHidden keeps the last requested state for Start to apply.
 */
using UnityEngine;

/// <summary>
/// Hides and restores a HUD element by sliding it up by deltaY, fading it, or both. Show, QuickShow
/// and QuickHide do nothing until Hide has run once, or Start has applied a QuickHide that came
/// before it.
/// </summary>
public class UIHideHelperEX:UIHideHelper
{
    /// <summary>
    /// Duration in seconds of every position and alpha tween.
    /// </summary>
    public const float TweenDelta = 0.2f;

    public float deltaY = 200;
    public bool needPos = true;
    public bool needAlpha = false;
    public bool hasSpriteRender = false;
    bool hideOnce = false;
    bool isHidden = false;
    /// <summary>
    /// Valid only after Start sets originalPosInited; before that, all four calls skip moving.
    /// </summary>
    Vector3 originalPos = Vector3.one;
    bool originalPosInited = false;
    float originalAlpha = 1f;
    /// <summary>
    /// Captured by the first Hide with needAlpha; until then Show and QuickShow leave alpha
    /// untouched.
    /// </summary>
    bool originalAlphaInited = false;
    SpriteRenderColorTweener tweener;
    void Awake()
    {
        UIHideHelperManager.Instance.AddHelper(this);
    }
    void OnDestroy()
    {
        UIHideHelperManager.Instance.RemoveHelper(this);
    }
    void Start()
    {
        originalPos = gameObject.transform.localPosition;
        // An x above 80000 has 100000 taken off before it is stored, e.g. 100120 becomes 120.
        if (originalPos.x > 80000)
        {
            originalPos.x -= 100000;
        }
        originalPosInited = true;
        // The tweener is added only here, so hasSpriteRender must be set before Start.
        if (hasSpriteRender)
            tweener = gameObject.AddComponent<SpriteRenderColorTweener>();
        // A Hide or QuickHide that ran before Start left isHidden true; it is applied here at
        // once, without tweening.
        if (isHidden)
        {
            // Hidden here, so Show and QuickShow bring it back as after a Hide.
            hideOnce = true;
            if (needPos)
            {
                Vector3 hideTarget = originalPos + new Vector3(0, deltaY, 0);
                SetGameObjectPos(hideTarget);
            }
            if (needAlpha)
            {
                ShowParticleEffect(false);
                EnableButtons(false);
                EnableAnimator(false);
                EnableMesh(false);
                if (hasSpriteRender && tweener != null)
                    tweener.QuickHide();
            }
        }
    }

    #region override NCS
    public override void Hide()
    {
        hideOnce = true;
        isHidden = true;

        if (needPos && originalPosInited)
        {
            Vector3 hideTarget = originalPos + new Vector3(0, deltaY, 0);
            TweenGameObjectPos(hideTarget);
        }

        if (needAlpha)
        {
            // Only the first Hide records alpha: the root's tween value just after Begin is kept
            // as the level Show restores, and the children are restored to that same value.
            if (originalAlphaInited)
                TweenAlphaGameObject(0);
            else
            {
                originalAlphaInited = true;
                originalAlpha = TweenAlphaGameObject(0);
            }
            EnableButtons(false);
            EnableAnimator(false);
            EnableMesh(false);
            ShowParticleEffect(false);

            if(hasSpriteRender && tweener != null)
            tweener.Hide();
        }
    }

    public override void Show()
    {
        isHidden = false;
        if (!hideOnce)
            return;

        if (needPos && originalPosInited)
        {
            TweenGameObjectPos(originalPos);
        }

        if (needAlpha)
        {
            if (originalAlphaInited)
                TweenAlphaGameObject(originalAlpha);
            EnableButtons(true);
            EnableMesh(true);
            EnableAnimator(true);
            ShowParticleEffect(true);

            if (hasSpriteRender && tweener != null)
                tweener.Show();
        }
    }

    public override void QuickShow()
    {
        isHidden = false;
        if (!hideOnce)
            return;
        if (needPos && originalPosInited)
        {
            SetGameObjectPos(originalPos);
        }

        if (needAlpha)
        {
            if (originalAlphaInited)
                SetGameObjectAlpha(originalAlpha);
            EnableButtons(true);
            EnableMesh(true);
            EnableAnimator(true);
            ShowParticleEffect(true);

            if (hasSpriteRender && tweener != null)
                tweener.Back();
        }
    }

    public override void QuickHide()
    {
        isHidden = true;
        if (!hideOnce)
            return;

        if (needPos && originalPosInited)
        {
            Vector3 hideTarget = originalPos + new Vector3(0, deltaY, 0);
            SetGameObjectPos(hideTarget);
        }

        if (needAlpha)
        {
            if (originalAlphaInited)
                SetGameObjectAlpha(0);
            EnableButtons(false);
            EnableMesh(false);
            EnableAnimator(false);
            ShowParticleEffect(false);

            if (hasSpriteRender && tweener != null)
                tweener.QuickHide();
        }
    }
    #endregion

    #region private 
    void TweenGameObjectPos(Vector3 targetPos)
    {
        // TweenPosition runs only while the object is active in the hierarchy. When it isn't, the
        // object jumps to the target and any UIWidget's top and bottom anchor offsets shift by the
        // same y distance, truncated to int; e.g. a 200-unit rise adds 200 to both.
        if (gameObject.activeInHierarchy)
        {
            TweenPosition.Begin(gameObject, TweenDelta, targetPos, false);
        }
        else
        {
            float delta = targetPos.y - transform.localPosition.y;
            SetGameObjectPos(targetPos);
            UIWidget wig = gameObject.GetComponent<UIWidget>();
            if (wig)
            {
                wig.bottomAnchor.absolute += (int)delta;
                wig.topAnchor.absolute += (int)delta;
                wig.UpdateAnchors();
            }
        }
    }

    void SetGameObjectPos(Vector3 targetPos)
    {
        transform.localPosition = targetPos;
    }

    void SetGameObjectAlpha(float alpha)
    {
        // A zero-duration TweenAlpha applies the alpha at once; only the object and its direct
        // children are set, not deeper descendants.
        TweenAlpha.Begin(gameObject, 0, alpha, 0);
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            TweenAlpha.Begin(transform.GetChild(i).gameObject, 0, alpha, 0);
        }
    }

    float TweenAlphaGameObject(float alpha)
    {
        float ret = TweenAlpha.Begin(gameObject, TweenDelta, alpha, 0).value;
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            TweenAlpha.Begin(transform.GetChild(i).gameObject, TweenDelta, alpha, 0);
        }
        return ret;
    }

    void ShowParticleEffect(bool show)
    {
        // Inactive children are included so systems switched off by a hide can be found and
        // restarted.
        ParticleSystem[] particleSystem = GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particleSystem.Length; i++)
        {
            if (show)
            {
                particleSystem[i].gameObject.SetActive(true);
                particleSystem[i].Play();
            }
            else
            {
                particleSystem[i].Stop();
                particleSystem[i].Clear();
                particleSystem[i].gameObject.SetActive(false);
            }
        }
    }


    void EnableButtons(bool enable)
    {
        // Includes inactive buttons; the UIButton components are disabled while their GameObjects
        // stay active.
        UIButton[] buttons = GetComponentsInChildren<UIButton>(true);
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].enabled = enable;
        }
    }

    protected void EnableAnimator(bool enable)
    {
        Animator[] animator = GetComponentsInChildren<Animator>(true);

        for (int i = 0, length = animator.Length; i < length; i++)
        {
            animator[i].enabled = enable;
        }
    }

    /// <summary>
    /// Both MeshRenderer and SkinnedMeshRenderer are toggled, inactive children included.
    /// </summary>
    protected void EnableMesh(bool enable)
    {
        MeshRenderer[] meshrenderer = GetComponentsInChildren<MeshRenderer>(true);

        for (int i = 0, length = meshrenderer.Length; i < length; i++)
        {
            meshrenderer[i].enabled = enable;
        }

        SkinnedMeshRenderer[] skinnedMeshRenderer = GetComponentsInChildren<SkinnedMeshRenderer>(true);

        for (int i = 0, length = skinnedMeshRenderer.Length; i < length; i++)
        {
            skinnedMeshRenderer[i].enabled = enable;
        }
    }
    #endregion
}
