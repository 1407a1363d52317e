/*
 * Runs the short cinematic of an attack on a tower monster, as a lazily created singleton that
 * survives scene loads. Startup stores the show parameters and tower data, marks the show running
 * and calls PlayAttackShow. PlayAttackShow loads the baseboard, starts the battle timer and fires
 * onAttackShowBegin, then loads the monster rig and, inside it, the monster model with an attack
 * effect attached. When the timer ends the top popup closes; that popup's close calls
 * StopAttackShowCoroutine and Terminate, which tear the scene down and fire onAttackShowTerminate.
 * IsWin must be set before Startup because the timer reads it to choose the ending.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UI;
using DB;
using Object = UnityEngine.Object;

public class MerlinTowerAttackShowPara
{
	public string targetName;
	public DragonInfo dragon;
	public System.Collections.Hashtable troops;
}

public class MerlinTowerAttachShowManager : MonoBehaviour {
    private const string ATTACK_VFX_PATH = "Prefab/MerlinTower/fx_crystalmonster_bingci_attack";
    const string boardpath = "Prefab/AnniversaryAttackShow/MerlinTowerAttackShowBaseboard";
    const string terrainpath = "Prefab/AnniversaryAttackShow/AttackShowTerrain";
    const string monsterPath = "Prefab/AnniversaryAttackShow/AttackShowMonster";
    private static MerlinTowerAttachShowManager _instance;
    /// <summary>
    /// True from Startup until Terminate; if the board load finishes after Terminate, its callback
    /// sees false and builds nothing.
    /// </summary>
    private bool isRunning = false;
	private MerlinTowerAttackShowPara _para;
    private GameObject monsterModel;
    private GameObject exploreFx;
    private bool isWin = false;
    /// <summary>
    /// The battletime timer is held here, and after a win the 2-second follow-up replaces it, so
    /// StopAttackShowCoroutine cancels whichever is pending.
    /// </summary>
    private Coroutine _attackShowCoroutine;
    private UserMerlinTowerData towerData;
    public MerlinTowerAttackShowController board;
    private GameObject skipBtn;
    private AttackShowTargetMonster _attackShowTargetMonster;
    // attack animation event callback
    private ExpAnimationEventCallback _animationEventHandler;

    public System.Action onAttackShowTerminate;
    public System.Action onAttackShowBegin;

    /// <summary>
    /// Created on first access on a new GameObject with a DontDestroy component; later accesses
    /// return the same component.
    /// </summary>
    public static MerlinTowerAttachShowManager Instance
    {
        get
        {
            if (null == _instance)
            {
                var obj = new GameObject();
                _instance = obj.AddComponent<MerlinTowerAttachShowManager>();

                obj.AddComponent<DontDestroy>();

                obj.name = "MerlinTowerAttachShowManager";
                if (null == _instance)
                {
                    throw new System.ArgumentException("MerlinTowerAttachShowManager hasn't been created yet.");
                }
            }
            return _instance;
        }
    }

    public bool IsRunning { get { return isRunning; } }
	public MerlinTowerAttackShowPara Param { get { return _para; } }

    public bool IsWin {
        get { return isWin; }
        set { isWin = value; }
    }

    /// <summary>
    /// A null para is ignored, leaving IsRunning and the previous parameters unchanged.
    /// </summary>
    public void Startup(MerlinTowerAttackShowPara para, UserMerlinTowerData data)
    {
        if (para == null)
            return;

        _para = para;
        towerData = data;
        isRunning = true;

        PlayAttackShow();
    }

    /// <summary>
    /// Undoes PlayAttackShow: restores the city music, disposes the monster rig, disposes and
    /// destroys the board, removes the skip button and then notifies listeners. Each step is
    /// skipped when its object was never created.
    /// </summary>
    public void Terminate()
    {
        isRunning = false;
        AudioManager.Instance.PlayBGM("bgm_city2");
        
        if (_attackShowTargetMonster != null)
            _attackShowTargetMonster.Dispose();

        if (board != null)
        {
            board.Dispose();
            Destroy(board.gameObject);
        }

        if (skipBtn != null)
        {
            skipBtn.transform.parent = null;
            Destroy(skipBtn);
        }

        if (onAttackShowTerminate != null)
            onAttackShowTerminate();
    }

    public void PlayAttackShow()
    {
        AssetManager.Instance.LoadAsync(boardpath, new System.Action<UnityEngine.Object, bool>((obj, ret) =>
        {

            if (!isRunning) return;
            
            var go = GameObject.Instantiate(obj) as GameObject;
            // The board prefab asset is unloaded right after instantiation; the instance stays.
            AssetManager.Instance.UnLoadAsset(boardpath);
            
            
            board = go.GetComponent<MerlinTowerAttackShowController>();
            

            // After board.battletime seconds (10 by default), a win plays the monster's Death clip
            // and closes the top popup 2 seconds later; a loss closes it at once.
            _attackShowCoroutine = Utils.ExecuteInSecs(board.battletime, delegate
            {

                if (isWin)
                {
                    PlayMonsterAnimation("Death");
                    _attackShowCoroutine = Utils.ExecuteInSecs(2.0f,delegate
                    {
                        UIManager.inst.CloseTopPopup();
                    });
                }
                else
                {
                    UIManager.inst.CloseTopPopup();
                }

            });
            
            // Monster
            AssetManager.Instance.LoadAsync(monsterPath, new System.Action<UnityEngine.Object, bool>((UnityEngine.Object objcity, bool retcity) =>
            {
                if (!isRunning || go == null) return;
            
                // The monster rig is parented under the board, so destroying the board in
                // Terminate also removes it.
                GameObject goMonster = Utils.DuplicateGOB(objcity as GameObject, go.transform);
                goMonster.transform.localScale = Vector3.one;
            
                _attackShowTargetMonster = goMonster.GetComponentInChildren<AttackShowTargetMonster>();
                Camera cameraMonster = goMonster.GetComponentInChildren<Camera>();
                Utils.SetLayer(cameraMonster.gameObject, LayerMask.NameToLayer("DragonBattleHUD"));
            
                _attackShowTargetMonster.FeedData(_para);


                // Dynamic Load Monster Model
                var modelPath = towerData.CurrentTowerMainInfo.ModelPath;
                // The model path comes from the current tower main info, so towerData must carry
                // that info at Startup.
                AssetManager.Instance.LoadAsync(modelPath, new Action<Object, bool>((objMonster, retMonster) =>
                {
                    // If no target monster was found in the rig, no model is built.
                    if ( _attackShowTargetMonster != null )
                    {
                        monsterModel = Utils.DuplicateGOB(objMonster as GameObject, _attackShowTargetMonster.monsterNode.transform);
                        monsterModel.transform.localPosition = Vector3.zero;
                        monsterModel.transform.localScale = Vector3.one;
                        monsterModel.transform.localRotation = Quaternion.identity;
                        
                        // attach attack effect
                        exploreFx = AttachAttackVfx(monsterModel);
                    }
                    
                    PlayMonsterAnimation("Standby");
                    AssetManager.Instance.UnLoadAsset(modelPath);
                    
                }));

                // Starts the board's troops moving once the rig is in place, while the model may
                // still be loading.
                board.PlayAction(1);

                AssetManager.Instance.UnLoadAsset(monsterPath);
            }));

            // Fires as soon as the board exists, before the monster rig and model finish loading.
            if (onAttackShowBegin != null)
                onAttackShowBegin();

        }));
    }

    private void AnimationEventCallback(AnimationEvent e)
    {
        if (e.animatorClipInfo.clip.name == "Attack")
        {
            _animationEventHandler.gameObject.SetActive(true);
        }
    }

    // attach attack effect
    private GameObject AttachAttackVfx(GameObject parent)
    {
        // Loads the effect synchronously; when it cannot be loaded the caller gets null and
        // ShowExploreFx does nothing.
        GameObject fxGo = AssetManager.Instance.HandyLoad(ATTACK_VFX_PATH, null) as GameObject;
        if (null == fxGo)
        {
            return null;
        }

        GameObject goInMem = GameObject.Instantiate<GameObject>(fxGo);
        // Kept inactive until ShowExploreFx; copying the parent's layer puts it on the same layer
        // as the model.
        goInMem.gameObject.SetActive(false);
        goInMem.transform.parent = parent.transform;
        goInMem.transform.localPosition = Vector3.zero;
        goInMem.transform.localScale = Vector3.one;
        goInMem.transform.localRotation = Quaternion.identity;
        Utils.SetLayer(goInMem, parent.layer);

        return goInMem;
    }

    public void ShowExploreFx()
    {
        if (null != exploreFx)
        {
            // Turning it off first makes each call start the effect again, even while it is still
            // active.
            exploreFx.SetActive(false);
            exploreFx.SetActive(true);
        }
    }

    public void HideExploreFx()
    {
        if (null != exploreFx)
        {
            exploreFx.SetActive(false);
        }
    }

    public void StopAttackShowCoroutine()
    {
        if (_attackShowCoroutine != null)
        {
            Utils.StopCoroutine(_attackShowCoroutine);
            _attackShowCoroutine = null;
        }
    }

    /// <summary>
    /// Plays the clip on the first Animation found under the model; nothing happens before the
    /// model has loaded or when it has no Animation.
    /// </summary>
    public void PlayMonsterAnimation(string clip)
    {
        if (monsterModel != null)
        {
            var anim = monsterModel.GetComponentInChildren<Animation>();
            if (anim != null)
            {
                anim.Play(clip);
            }
        }
    }
}
