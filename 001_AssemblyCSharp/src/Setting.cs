/// <summary>
/// Serializable options; graphic and sound default to 1, language to EN.
/// </summary>
[System.Serializable]
public class Setting
{public int aim;
 public int controller;
 public int graphic = 1;
 public int sound = 1;
 public int skipTutorial;
 public string language = "EN";
}
