using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every language except Russian, including Unknown, shows SplashENG.
/// </summary>
public class LocalisedSplash : MonoBehaviour
{
    public Sprite SplashENG;
    public Sprite SplashRU;

    Image image;

    // Use this for initialization
    void Start()
    {
        // Requires an Image on this same GameObject; otherwise the sprite assignments below throw.
        image = GetComponent<Image>();

        // Set splash icon by system language
        if (Application.systemLanguage == SystemLanguage.Russian) // Check for system language code
        {
            image.sprite = SplashRU; // Display the Russian splash if Russian is the system language
        }
        else
            image.sprite = SplashENG; // otherwise - the English splash
    }
}
