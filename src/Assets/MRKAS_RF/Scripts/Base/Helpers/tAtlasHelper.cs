/*
 * Packs a set of textures into one new atlas texture and rebuilds the atlas's sprite list from it,
 * with one sprite per packed texture named after that texture. Any sprites already in the atlas
 * are dropped first.
 */
using System.Linq;
using UnityEngine;

public static class tAtlasHelper
{
    public static void Build(UIAtlas uiAtlas, System.Collections.Generic.IEnumerable<Texture2D> textures)
    {
        var texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        var material = new Material(Shader.Find("Unlit/Transparent Colored"));
        material.mainTexture = texture;

        uiAtlas.spriteList.Clear();
        uiAtlas.spriteMaterial = material;
        uiAtlas.coordinates = UIAtlas.Coordinates.TexCoords;
        
        var textureArray = textures.ToArray();
        // With padding 0 the textures sit edge to edge, and the returned rects are in 0–1 texture
        // space, matching the TexCoords setting above.
        var rects = texture.PackTextures(textureArray, 0);
        
        for(int i = 0; i < rects.Length; i++)
        {
            var rect = rects[i];

            var sprite = new UIAtlas.Sprite();
            sprite.name = textureArray[i].name;
            sprite.inner = rect;
            sprite.outer = rect;
            uiAtlas.spriteList.Add(sprite);
        }

        uiAtlas.MarkAsDirty();
    }
}
