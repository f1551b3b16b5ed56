using UnityEngine.UI;

/// <summary>
/// One look of the loading screen: imgMain's parent is shown, and texts take turns.
/// </summary>
[System.Serializable]
public class LoadingSet
{
    public Image imgMain;
    public Text[] texts;
}
