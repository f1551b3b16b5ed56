/// <summary>
/// Scene name strings; an enum's ToString gives its member name, so PARENT_BATTLE is "battle".
/// </summary>
public class SceneAnchors
{
    public static string PARENT_WORLDMAP = SceneName.worldmap.ToString();
    public static string PARENT_BATTLE = SceneName.battle.ToString();
    public static string PARENT_GARAGE = SceneName.garage.ToString();
    public static string PARENT_HOME = SceneName.home.ToString();
	public static string PARENT_shop = "shop";


    public enum SceneName
    {
        worldmap,
        garage,
        home,
		battle,
    }
}
