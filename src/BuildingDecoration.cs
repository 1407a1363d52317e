/*
 * Shows a decoration model on a building, loaded from a prefab named after the decoration plus a
 * "_city" suffix. UpdateUI applies the building's decoration unless a preview holds the lock.
 * PreView sets the lock and shows the chosen decoration, and ClearFlag releases it so the next
 * UpdateUI applies again. A changed name destroys the old object and starts an asynchronous load;
 * OnResultHandler then places the instance under this transform, scales it and gathers its
 * renderers for SetSortingLayerID. An empty name clears the decoration.
 */
using UnityEngine;
using System.Security;

public class BuildingDecoration : MonoBehaviour
{
    private const string ASSET_PATH = "Prefab/Decoration/";
    private GameObject _decorationObject;
    /// <summary>
    /// Suffixed prefab name currently shown or loading, for example "gold" becomes "gold_city". It
    /// is compared against new names so the same asset is not reloaded.
    /// </summary>
    private string _currentDecoration;
    private Renderer[] _renderers;
    private int _level;
    /// <summary>
    /// Unsuffixed name last requested by PreView or UpdateUI.
    /// </summary>
    private string _decoration = string.Empty;
    /// <summary>
    /// Set by PreView so UpdateUI leaves the preview alone until ClearFlag.
    /// </summary>
    private bool _lock;    
    /// <summary>
    /// Set in OnDestroy so a load that finishes afterwards does not attach to a destroyed object.
    /// </summary>
    bool _isDestroy;
    
    /// <summary>
    /// X and Y scale for the next loaded object. Only UpdateUI sets it, so a preview uses the last
    /// value.
    /// </summary>
    float scale = 1f;

    public void ClearFlag()
    {
        _lock = false;
    }

    public void PreView(string decoration)
    {
        _lock = true;
        if (decoration != _decoration) 
        {
            _decoration = decoration;
        }
        if (!string.IsNullOrEmpty(decoration))
        {
            decoration = string.Format("{0}_{1}", decoration, "city");
            if (_currentDecoration != decoration)
            {
                //destory preview object
                DestroyDecorationObject();
                _currentDecoration = decoration;
                //load		
                string path = ASSET_PATH + decoration;
                AssetManager.Instance.LoadAsync(path, OnResultHandler);
            }
        }
        // An empty preview name removes whatever is shown.
        if (string.IsNullOrEmpty(_decoration))
        {
            OnFinalize();
        }                
    }

    public void UpdateUI(string decoration, float scale = 1f)
    {
        if (_lock)
        {
            return;
        }
        if (string.IsNullOrEmpty(decoration))
        {
            OnFinalize();
            return;
        }
        this.scale = scale;
        string newDecoration = string.Format("{0}_{1}", decoration, "city");
        // A difference in either the plain or the suffixed name enters here; the inner check then
        // reloads only when the suffixed name differs.
        if (decoration != _decoration || newDecoration != _currentDecoration)
        {
            _decoration = decoration;
            if (!string.IsNullOrEmpty(decoration))
            {
                decoration = string.Format("{0}_{1}", decoration, "city");
                if (_currentDecoration != decoration)
                {
                    //destory preview object
                    DestroyDecorationObject();
                    _currentDecoration = decoration;
                    //load		
                    string path = ASSET_PATH + decoration;
                    AssetManager.Instance.LoadAsync(path, OnResultHandler);
                }
            }
        }
        if (string.IsNullOrEmpty(_decoration))
        {
            OnFinalize();
        }                
    }

    void OnResultHandler(object go, bool success)
    {
        if (!success)
        {
            return;
        }
        if(_isDestroy)
            return;
        var obj = go as GameObject;
        _decorationObject = Utils.DuplicateGOB(obj, transform);
        
        var lScale = _decorationObject.transform.localScale;
        // Only x and y take the requested scale; z keeps the prefab's own value.
        lScale.x = lScale.y = scale;
        _decorationObject.transform.localScale = lScale;
        
        string path = ASSET_PATH + _currentDecoration;
        AssetManager.Instance.UnLoadAsset(path, null, OnResultHandler);
        // Passing true includes inactive children, so SetSortingLayerID also reaches parts that
        // are currently switched off.
        _renderers = _decorationObject.GetComponentsInChildren<Renderer>(true);        
    }

    public void SetSortingLayerID(int sortingLayerID)
    {
        if (_renderers != null)
        {
            for (int i = 0; i < _renderers.Length; ++i)
            {
                _renderers[i].sortingLayerID = sortingLayerID;
            }
        }
    }

    void OnDestroy()
    {
        _isDestroy = true;        
    }

    public void Clear()
    {
        OnFinalize();
    }

    void OnFinalize()
    {
        DestroyDecorationObject();
        _currentDecoration = null;
        _renderers = null;
    }

    void DestroyDecorationObject()
    {
        if (_decorationObject)
        {
            PrefabManagerEx.Instance.Destroy(_decorationObject);
            string path = ASSET_PATH + _currentDecoration;
            AssetManager.Instance.UnLoadAsset(path);
        }
        else
        {
            // A load of the current decoration still waiting is dropped, so a changed or cleared
            // decoration never shows up late.
            AssetManager.Instance.UnLoadAsset(ASSET_PATH + _currentDecoration, null, OnResultHandler);
        }
        _decorationObject = null;
    }
}
