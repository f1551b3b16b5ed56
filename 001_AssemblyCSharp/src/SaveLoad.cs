/*
 * Stores player progress and settings as binary-serialized files in Unity's persistent data
 * folder. Save and SaveSetting write savedGames.gd and settings.gd from PlayerData.current and
 * BattleSetting.GetCurrent(). Load and LoadSetting read those files back into the same globals and
 * keep the last value in savedGame and savedSetting. The Exist checks let callers test whether a
 * file is there before loading it.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;


public static class SaveLoad{

	public static PlayerData savedGame;
	public static Setting savedSetting;
	
	/// <summary>
	/// File.Create truncates any existing file, so the previous save is replaced, not merged.
	/// </summary>
	public static void Save(){//INI UNTUK SAVE GAME

		savedGame=PlayerData.current;
		BinaryFormatter bf=new BinaryFormatter();

		FileStream file=File.Create(Application.persistentDataPath+"/savedGames.gd");

		bf.Serialize(file,savedGame);
		file.Close();
	

	}

	public static bool IsSaveDataExist(){
		if(File.Exists(Application.persistentDataPath+"/savedGames.gd")){
			return true;
		}
		return false;
	}
	public static bool IsSavedSettingExist(){
		if(File.Exists(Application.persistentDataPath+"/settings.gd")){
			return true;
		}
		return false;
	
	}
	
	/// <summary>
	/// If the file is missing, PlayerData.current is left as it was. If reading or deserializing
	/// fails, the error is logged and PlayerData.current is set to null, so callers must handle
	/// null.
	/// </summary>
	public static void Load(){//INI UNTUK LOAD GAME

		try{
			if(File.Exists(Application.persistentDataPath+"/savedGames.gd")){
			
				BinaryFormatter bf=new BinaryFormatter();
				using FileStream file=File.Open(Application.persistentDataPath+"/savedGames.gd",FileMode.Open);
				savedGame=(PlayerData) bf.Deserialize(file);
				PlayerData.current=savedGame;
				file.Close();
		
				
			}
			
		
		}catch(System.Exception ex){
		
			Debug.LogError(ex.Message);
			PlayerData.current=null;
		}
	 }

	public static void SaveSetting(){//INI UNTUK SAVE SETTING

		savedSetting=BattleSetting.GetCurrent();
		BinaryFormatter bf=new BinaryFormatter();
		
		FileStream file=File.Create(Application.persistentDataPath+"/settings.gd");
		
		bf.Serialize(file,savedSetting);
		file.Close();

	
	
	}
	
	/// <summary>
	/// Without a settings file, GetCurrent supplies the settings and Apply uses them. On failure,
	/// the language falls back to EN and BattleSetting.current becomes null.
	/// </summary>
	public static void LoadSetting(){//INI UNTUK LOAD SETTING
	
		try{
		if(File.Exists(Application.persistentDataPath+"/settings.gd")){
			
			BinaryFormatter bf=new BinaryFormatter();
			using FileStream file=File.Open(Application.persistentDataPath+"/settings.gd",FileMode.Open);
			savedSetting=(Setting) bf.Deserialize(file);
			BattleSetting.current=savedSetting;
			file.Close();
		
			LocalizationText.SetLanguage(BattleSetting.current.language);
			BattleSetting.Apply();
				
					
				
			}else{
				BattleSetting.GetCurrent();
				BattleSetting.Apply();
			}
		
			
		
		}catch(System.Exception ex){
			LocalizationText.SetLanguage("EN");
			Debug.LogError(ex.Message);
			BattleSetting.current=null;
		}
	}
	
}
