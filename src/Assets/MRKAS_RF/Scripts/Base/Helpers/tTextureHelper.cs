/*
 * Loads two materials from Resources once, in the static constructor that runs before the class is
 * first used, and exposes their main textures as cached properties.
 */
using UnityEngine;

public static class tTextureHelper
{
    private const string cMatFacebook = "matFacebook";
    private const string cMatFacebookFrame = "matFacebookFrame";

    private static Texture2D sFacebookDefaultTexture;
    private static Texture2D sFacebookDefaultFrameTexture;
    
    static tTextureHelper()
    {
        // The cast uses as, so a main texture that is not a Texture2D is stored as null.
        sFacebookDefaultTexture = (Resources.Load(cMatFacebook) as Material).mainTexture as Texture2D;
        sFacebookDefaultFrameTexture = (Resources.Load(cMatFacebookFrame) as Material).mainTexture as Texture2D;
    }

    public static Texture2D FacebookDefaultTexture
    {
        get { return sFacebookDefaultTexture; }
    }

    public static Texture2D FacebookDefaultFrameTexture
    {
        get { return sFacebookDefaultFrameTexture; }
    }
}
