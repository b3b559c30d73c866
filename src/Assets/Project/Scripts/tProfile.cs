/*
 * Shows a tProfile's picture on a Unity object. tProfileBehaviour copies the profile's Image
 * texture onto the main material of a serialized object and subscribes to the profile's
 * ImageChanged action, so each later tProfile.SetImage call repaints it. tProfile sets its names,
 * install state and player data once, in its constructor. Its ImageChanged starts as an empty
 * action, so invoking it needs no null check.
 */
using UnityEngine;

public class tProfileBehaviour : MonoBehaviour
{
    [SerializeField]
    GameObject mImageGameObject;

    public tProfile Profile {get;private set;}


    public void SetProfile(tProfile profile)
    {
        if (Profile != null)
        {
            Profile.ImageChanged -= ImageChanged;
        }

        if (profile != null)
        {
            Profile = profile;

            SetImage(profile.Image);
            
            Profile.ImageChanged += ImageChanged;
        }
    }

    /// <summary>
    /// Unsubscribing here stops the profile from calling ImageChanged on this component after it
    /// has been destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (Profile != null)
        {
            Profile.ImageChanged -= ImageChanged;
            Profile = null;
        }
    }

    void ImageChanged()
    {
        SetImage(Profile.Image);
    }

    void SetImage(Texture2D image)
    {
        if (image != null)
        {
            mImageGameObject.renderer.material.mainTexture = image;
        }
    }
}

public class tProfile
{
    public System.Action ImageChanged = new System.Action(() => {
        return;
    } );

    public tProfile(string name, string fullName, Texture2D image, bool appInstalled, tPlayerData player)
    {
        Name = name;
        FullName = fullName;
        Player = player;
        AppInstalled = appInstalled;

        // SetImage reads image.name, so only a non-null image is passed to it.
        if (image != null)
        {
            SetImage(image);
        }
    }

    public string Name {get;private set;}

    public string FullName {get;private set;}

    public string SpriteName {get;private set;}

    public Texture2D Image {get;private set;}
    
    public bool AppInstalled {get;private set;}

    public tPlayerData Player {get;private set;}

    public void SetImage(Texture2D image)
    {
        Image = image;
        SpriteName = image.name;

        ImageChanged.Invoke();
    }
}
