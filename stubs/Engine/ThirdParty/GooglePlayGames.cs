// Stand-in for Google Play Games' PlayGamesPlatform: activating it has nothing to do here.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static void Activate()
        {
        }
    }
}
