/*
 * Creates sprites from textures loaded through AssetManager and caches them by path until
 * DestroyAllCreated destroys them and unloads their assets.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteCreator {

    protected Dictionary<string, Sprite> m_allSprite  = new Dictionary<string, Sprite>();

    public Sprite CreateSprite(string texturePath)
    {
        // A repeated path returns the cached sprite. A path whose texture failed to load keeps
        // returning the missing-texture sprite until the cache is destroyed.
        if (m_allSprite.ContainsKey(texturePath))
            return m_allSprite[texturePath];   


        Texture2D texture = AssetManager.Instance.Load(texturePath) as Texture2D; 
        if (texture == null)
        {
            texture = BuilderFactory.Instance.MissingTexture as Texture2D;
        }
        // The sprite covers the whole texture, with its pivot at the center.
        Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

        m_allSprite.Add(texturePath, newSprite);

        return newSprite;
    }


    /// <summary>
    /// 销毁创建的所有sprite
    /// </summary>
    public void DestroyAllCreated()
    {
        // When AssetManager is gone the unload step is skipped, but each sprite is still
        // destroyed.
        foreach (var pair in m_allSprite)
        { 
            Object.Destroy(pair.Value);
            if (AssetManager.Instance != null)
            {
                AssetManager.Instance.UnLoadAsset(pair.Key);
            }
            
        }
        m_allSprite.Clear(); 
    }
}
