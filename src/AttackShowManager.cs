/*
 * Runs the anniversary attack cinematic through a lazily created singleton. Startup stores the
 * AttackShowPara and calls PlayAttackShow, which loads the board, then the optional terrain and
 * the target city under it. The city load feeds the parameters to the city and tells the board to
 * start its troops, and the troop controllers read Param back through Instance. Terminate clears
 * isRunning, which makes late load callbacks bail out, and tears down the city, board and skip
 * button.
 */
using System;
using UnityEngine;

/// <summary>
/// Input for one show: target level, name and alliance code (-1 hides the symbol), the attacking
/// dragon, and a Hashtable of unit id to troop count.
/// </summary>
public class AttackShowPara
{
    public int targetLevel;
    public string targetName;
    public int targetAllianceCode;
    public DB.DragonInfo dragon;
    public System.Collections.Hashtable troops;
}

public class AttackShowManager : MonoBehaviour
{
    private const string boardpath = "Prefab/AnniversaryAttackShow/AttackShowBaseboard";
    private const string terrainpath = "Prefab/AnniversaryAttackShow/AttackShowTerrain";
    private const string citypath = "Prefab/AnniversaryAttackShow/AttackShowCity";
    private const string skippath = "Prefab/AnniversaryAttackShow/AttackShowSkip";
    private static AttackShowManager _instance;
    private bool isRunning;
    private AttackShowPara _para;
    private Coroutine _attackShowCoroutine;
    public AttackShowController board;
    private GameObject skipBtn;
    private AttackShowTargetCity _attackShowTargetCity;
    public Action onAttackShowTerminate;
    public Action onAttackShowBegin;
    public static AttackShowManager Instance
    {
        get
        {
            // The first access builds a GameObject named AttackShowManager carrying a DontDestroy
            // component; later accesses reuse it.
            if (_instance == null)
            {
                var go = new GameObject();
                _instance = go.AddComponent<AttackShowManager>();
                go.AddComponent<DontDestroy>();
                go.name = "AttackShowManager";

                if (null == _instance)
                {
                    throw new System.ArgumentException(
                        "AttackShowManager hasn't been created yet.");
                }
            }

            return _instance;
        }
    }
    public bool IsRunning { get { return isRunning; } }
    public AttackShowPara Param { get { return _para; } }

    public void Startup(AttackShowPara para)
    {
        // A null parameter set is ignored and no show starts.
        if (para == null)
            return;
        _para = para;
        isRunning = true;
        PlayAttackShow();
    }

    public void Terminate()
    {
        // Cleared first so terrain or city loads still in flight skip their work.
        isRunning = false;
        AudioManager.Instance.PlayBGM("bgm_city2");

        if (null != _attackShowTargetCity)
        {
            _attackShowTargetCity.Dispose();
        }


        if (null != board)
        {
            board.Dispose();
            Destroy(board.gameObject);
        }


        if (null != skipBtn)
        {
            skipBtn.transform.parent = null;
            Destroy(skipBtn);
        }

        if (onAttackShowTerminate != null)
        {
            onAttackShowTerminate();
        }
    }

    public void PlayAttackShow()
    {
        AssetManager.Instance.LoadAsync(boardpath, (UnityEngine.Object obj, bool ret) => {
            GameObject go = Instantiate(obj) as GameObject;
            AssetManager.Instance.UnLoadAsset(boardpath);
            board = go.GetComponent<AttackShowController>();
            // After battletime seconds the top popup is closed; StopAttackShowCoroutine cancels
            // this.
            _attackShowCoroutine = Utils.ExecuteInSecs(board.battletime, () => {
                UI.UIManager.inst.CloseTopPopup();
            });
            //Environment
            if (!SettingManager.Instance.IsEnvironmentOff) {
                //terrian
                AssetManager.Instance.LoadAsync(terrainpath, (UnityEngine.Object objterrain, bool retterrain) =>
                {
                    // go == null uses Unity's destroyed-object check, so nothing is built onto a
                    // board already torn down by Terminate.
                    if (!isRunning || go == null) return;
                    GameObject goentview = Utils.DuplicateGOB(objterrain as GameObject, go.transform);
                    goentview.transform.localScale = Vector3.one;

                    AssetManager.Instance.UnLoadAsset(terrainpath);
                });
            }
            //city
            AssetManager.Instance.LoadAsync(citypath, (UnityEngine.Object objcity, bool retcity) => {
                if (!isRunning || go == null) return;
                GameObject gocity = Utils.DuplicateGOB(objcity as GameObject, go.transform);
                gocity.transform.localScale = Vector3.one;
                _attackShowTargetCity = gocity.GetComponentInChildren<AttackShowTargetCity>();
                _attackShowTargetCity.FeedData(_para);

                // The troops start only once the city exists, whether or not the terrain has
                // loaded yet.
                board.PlayAction(1);
                AssetManager.Instance.UnLoadAsset(citypath);
            });
            // Raised at the end of the board callback, after the terrain and city loads have been
            // requested.
            if (null != onAttackShowBegin)
            {
                onAttackShowBegin();
            }
        });

    }

    public void StopAttackShowCoroutine()
    {
        if (null != _attackShowCoroutine)
        {
            Utils.StopCoroutine(_attackShowCoroutine);
            // Nulling makes repeated calls harmless.
            _attackShowCoroutine = null;
        }
    }
}
