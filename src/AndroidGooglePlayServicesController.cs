/*
 * Keeps one controller object alive across scene loads. On first access, the Instance getter
 * creates a new GameObject carrying this component. Start then adopts that object as the singleton
 * or destroys a duplicate, and Initialized reads the stored flag through Instance.
 */
using UnityEngine;

internal class AndroidGooglePlayServicesController : MonoBehaviour
{
    private static AndroidGooglePlayServicesController instance;
    private bool isInitialized;

    public static AndroidGooglePlayServicesController Instance
    {
        get
        {
            return instance ?? (instance = new GameObject("AndroidGooglePlayServicesController").AddComponent<AndroidGooglePlayServicesController>());
        }
    }

    public static bool Initialized
    {
        get
        {
            return AndroidGooglePlayServicesController.Instance.isInitialized;
        }
    }

    private void Start()
    {
        ChartboostAndroid.init("CHARTBOOST_APP_ID", "CHARTBOOST_APP_SIGNATURE", false);
        if (instance != null && instance != this)
        {
            Object.Destroy(this.gameObject);
        }
        else
        {
            instance = this;
            this.isInitialized = false;
            // Without this, a scene change would destroy the object and the next Instance access
            // would build another.
            Object.DontDestroyOnLoad(this.gameObject);
        }
    }
}
