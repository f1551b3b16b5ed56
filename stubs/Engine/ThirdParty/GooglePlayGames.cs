// Stand-in for Google Play Games' PlayGamesPlatform: Activate is logged as one line.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static void Activate()
        {
            UnityEngine.Debug.Log("PlayGamesPlatform.Activate");
        }
    }
}
