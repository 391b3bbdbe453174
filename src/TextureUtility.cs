/*
 * Loads textures from Resources by name into a lazily created static dictionary, so each name is
 * loaded at most once.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextureUtility : MonoBehaviour
{
    private static Dictionary<string, Texture> loadedTextures;


    public static Texture LoadTexture(string name)
    {
        if (loadedTextures == null)
        {
            loadedTextures = new Dictionary<string, Texture>();
        }

        if (!loadedTextures.ContainsKey(name))
        {
            var newTexture = Resources.Load(name) as Texture;
            // A name that fails to load, or that is not a Texture, is cached as null and returns
            // null on every later call.
            loadedTextures.Add(name, newTexture);
            Debug.Log("Loaded Texture");
        }

        return loadedTextures[name];
    }
}
