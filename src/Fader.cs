using UnityEngine;

/// <summary>
/// Forwards fade completion to the static ScreenManager. Start and Update are empty.
/// </summary>
public class Fader : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void FadeOutComplete()
    {
        ScreenManager.fadeOutComplete();
    }

    public void FadeInComplete()
    {
        ScreenManager.fadeInComplete();
    }
}
