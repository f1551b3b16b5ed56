/*
 * Holds the player's profile. PlayerData keeps coins, unlocked robots and maps, achievements and
 * play totals, with one shared instance created lazily by GetCurrent. Each robot's upgrades live
 * in a RoboStat found by code through linear search. Unlocks and upgrades spend coin, and the
 * robot and achievement lists flatten to ';'-separated fields with '&&' between records, rebuilt
 * by the matching Set methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RoboStat{
	public int code;
	public int playCount;
	public int unlockedSkin ;
	public int skinUsed ;
	public int hp;
	public int atk;
	public int spd;
	public int sld;

	/// <summary>
	/// A new robot starts with one unlocked skin, skin 0 in use and every stat level at 0.
	/// </summary>
	public RoboStat(int code){
		this.skinUsed = 0;
		this.code = code;
		this.hp = this.atk = this.spd = this.sld = 0;
		this.unlockedSkin = 1;
		this.playCount = 0;
	}
}


[System.Serializable]
public class PlayerData{
    
	public static PlayerData current;

	public string 	fbid ;
	public string 	nama;

	public int 		lastScore;
	public int 		highScore ;

	public int 		roboHighScore;

	public int 		coin ;
	public IList<RoboStat> 	unlockedRobos;
	public int 		pickedRobo;
	public int 		pickedMap;
	public bool 	isGuest;
	public int 		playCount;
	public bool 	isMikhaUnlocked ;
	public bool 	isPingyUnlocked ;


	public IList<AchProgress> myAchievement;

	public IList<int> completedMap;
	public IList<int> 	unlockedMap;
	public string	countryCode;


	public string title = "-1,0";
	
	public int totalKill ;
	public int totalBossKill ;
	public int totalMarv;
	public int longestWar;
	public int maxStage;
	public int puPickup;
	public int totalQuest;
	public int totalAchievement ;
	public int lastMap ;
	public int lastRobo ;
	public int lastKill ;
	public int lastKill2 ;

	public int lastGold;
	public int lastStage ;
	public int lastTime ;
	
	
	/// <summary>
	/// A fresh profile is a guest with 2000 coins, robot 0 and map 0 unlocked.
	/// </summary>
	public PlayerData  			() {
		this.isGuest = true;
		this.fbid = this.nama= string.Empty;
		this.pickedRobo = this.pickedMap = 0;
		this.playCount = 0;
		
		this.unlockedRobos = new System.Collections.Generic.List<RoboStat>();
		this.myAchievement = new System.Collections.Generic.List<AchProgress>();


		this.unlockedRobos.Add(new RoboStat(0));
		roboHighScore = this.highScore = 0;
		this.coin = 2000;

		this.unlockedMap= new System.Collections.Generic.List<int>();
		this.completedMap= new System.Collections.Generic.List<int>();
		this.unlockedMap.Add(0);
		totalKill = totalBossKill = totalMarv = longestWar = maxStage = puPickup= totalQuest = totalAchievement = lastMap = lastRobo = lastKill = lastGold  = lastStage = lastTime = 0;
	}


	/// <summary>
	/// Neither unlock checks the balance or duplicates; the price is simply subtracted, so coin can
	/// go below zero.
	/// </summary>
	public void UnlockMap(int idx,int price){
		this.unlockedMap.Add(idx);
		coin -= price;
	}
	
	public void UnlockRobo(int idx,int price){

		this.unlockedRobos.Add( new RoboStat(idx));
		coin -= price;
	}


	public static PlayerData 		GetCurrent(){

		if (current == null) {
			current = new PlayerData();

		}
		return current;
	}


	/// <summary>
	/// First RoboStat with this code, or null when the robot is not unlocked.
	/// </summary>
	public RoboStat GetRoboStat(int idx){
		for (int i = 0; i < unlockedRobos.Count; ++i) {
			if (unlockedRobos[i].code == idx){
				return unlockedRobos[i];
			}
		}
		return null;
	}

	/// <summary>
	/// idxStat 0, 1, 2, 3 raise hp, atk, sld, spd; price is indexed by the current level, e.g. atk
	/// 2 with price {100,200,300} costs 300 and makes atk 3. Returns false for an unknown robot,
	/// unknown idxStat or too few coins; a level past price's end throws.
	/// </summary>
	public bool AddRoboStat(int idxRobo,int idxStat,int[] price){

		Debug.Log(unlockedRobos.Count);
		for (int i = 0; i < unlockedRobos.Count; ++i) {
			if (unlockedRobos[i].code == idxRobo){

				if (idxStat == 1 && coin >= price[unlockedRobos[i].atk]) {
					coin -= price[unlockedRobos[i].atk];
					unlockedRobos[i].atk++;
					return true;
				}

				if (idxStat == 0 && coin >= price[unlockedRobos[i].hp]) {
					coin -= price[unlockedRobos[i].hp];
					unlockedRobos[i].hp++;
					return true;
				}

				if (idxStat == 2 && coin >= price[unlockedRobos[i].sld]) {
					coin -= price[unlockedRobos[i].sld];
					unlockedRobos[i].sld++;
					return true;
				}

				if (idxStat == 3 && coin >= price[unlockedRobos[i].spd]) {
					coin -= price[unlockedRobos[i].spd];
					unlockedRobos[i].spd++;
					return true;
				}
			}
		}

		return false;
	}

	
	/// <summary>
	/// The overall count rises even when no robot has this code.
	/// </summary>
	public void AddPlayCount(int idx){
		playCount++;
		for (int i = 0; i < unlockedRobos.Count; ++i) {
			if (unlockedRobos[i].code == idx){
				unlockedRobos[i].playCount++;
			}
		}
	}
	
	/// <summary>
	/// Missing robots give skin 0 here but play count -1 in getRoboPlayCount.
	/// </summary>
	public int GetUsedSkin(int roboIdx){
		for (int i = 0; i < unlockedRobos.Count; ++i) {
			if (unlockedRobos[i].code == roboIdx){
				return unlockedRobos[i].skinUsed;
			}
		}
		
		return 0;
	}

	public void SetUsedSkin(int roboIdx, int skin){
		for (int i = 0; i < unlockedRobos.Count; ++i) {
			Debug.Log("newskin = "+skin);
			if (unlockedRobos[i].code == roboIdx){
				
				unlockedRobos[i].skinUsed = skin;
				
			}
		}
	}
	
	public int getRoboPlayCount(int roboIdx){
		for (int i = 0; i < unlockedRobos.Count; ++i) {
			if (unlockedRobos[i].code == roboIdx){
				return unlockedRobos[i].playCount;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Sets, not adds, the skin count; false when the robot is missing or already has exactly num.
	/// </summary>
	public bool UnlockMoreSkin(int roboIdx,int num){
		
		
		for (int i = 0; i < unlockedRobos.Count; ++i) {
			if (unlockedRobos[i].code == roboIdx){
				if (unlockedRobos[i].unlockedSkin == num) return false;
				unlockedRobos[i].unlockedSkin = num;
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Fields go code, playCount, unlockedSkin, skinUsed, hp, atk, sld, spd, e.g. a new robot 0
	/// gives "0;0;1;0;0;0;0;0;&amp;&amp;".
	/// </summary>
	public string GetUnlockedRobo(){
		String ret = string.Empty;
		
		foreach(RoboStat rs in unlockedRobos){
			string ret2 = string.Empty;
			ret2 += rs.code+";";
			ret2 += rs.playCount+";";
			ret2 += rs.unlockedSkin+";";
			ret2 += rs.skinUsed+";";
			ret2 += rs.hp+";";
			ret2 += rs.atk+";";
			ret2 += rs.sld+";";
			ret2 += rs.spd+";";
			ret2 += "&&";
			ret += ret2;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Replaces the whole list; fields are read in GetUnlockedRobo's order, and a record with fewer
	/// than eight fields or a non-number throws.
	/// </summary>
	public void SetUnlockedRobo(String list){
		string[] lbl = list.Split(new string[]{"&&"},StringSplitOptions.RemoveEmptyEntries);
		unlockedRobos.Clear(); 
		for(int i=0;i<lbl.Length;++i){
			string st = lbl[i];
			string[] lbl2 = st.Split(new char[]{';'});
			RoboStat rs = new RoboStat(int.Parse(lbl2[0]));
			rs.playCount = int.Parse(lbl2[1]);
			rs.unlockedSkin =int.Parse(lbl2[2]);
			rs.skinUsed = int.Parse(lbl2[3]);
			rs.hp =int.Parse(lbl2[4]);
			rs.atk = int.Parse(lbl2[5]);
			rs.sld = int.Parse(lbl2[6]);
			rs.spd = int.Parse(lbl2[7]);
			unlockedRobos.Add(rs);
		}
	}
	
	/// <summary>
	/// Each record is currActive followed by a finished, progress, notified triple per detail.
	/// </summary>
	public string GetMyAchievement(){
		String ret = String.Empty;
		
		foreach(AchProgress ap in this.myAchievement){
			string ret2 = String.Empty;
			ret2 += ap.currActive +";";
			for(int i=0;i<ap.adps.Count;++i){
				ret2 += (ap.adps[i].isFinished?1:0)+";";
				ret2 += ap.adps[i].currProgress+";";
				ret2 += (ap.adps[i].isUserNotified?1:0)+";";
			}
			ret2 += "&&";
			ret += ret2;
		}
		
		return ret;
	}
	
	public void SetMyAchievement(String list){
		string[] lbl = list.Split(new string[]{"&&"},StringSplitOptions.RemoveEmptyEntries);
		this.myAchievement.Clear();
		foreach(string st in lbl){
			string[] lbl2 = st.Split(new char[]{';'});
			AchProgress adn = new AchProgress();
			adn.currActive = int.Parse(lbl2[0]);
			adn.adps = new List<AchDetailProgress>();
			// The trailing ';' leaves one empty entry, e.g. "2;1;5;0;" splits into five parts and
			// 5/3 = 1 triple.
			for(int i=0;i<lbl2.Length/3;++i){
				int j = (i*3)+1;
				AchDetailProgress adp = new AchDetailProgress();
				adp.isFinished = lbl2[j+0]=="1";
				adp.currProgress = int.Parse(lbl2[j+1]);
				adp.isUserNotified = lbl2[j+2]=="1";
				adn.adps.Add(adp);
			}
			this.myAchievement.Add(adn);
		}
	}

	/// <summary>
	/// Codes of the three most played robots, padded with "0;" when fewer exist; the sort is
	/// stable, so ties keep list order.
	/// </summary>
	public String getTopRobo(){
		String ret = String.Empty;

		List<RoboStat> orders = unlockedRobos.OrderByDescending(o => o.playCount).ToList();
		for (int i=0;i<3;++i){
			if (orders.Count > i) ret += orders[i].code+";";
			else ret += "0;";
		}
		return ret;
	}

	/// <summary>
	/// Also caches the sum in totalAchievement.
	/// </summary>
	public int GetTotalAchievement(){
		int ret = 0;
		
		foreach(AchProgress ap in this.myAchievement){
			ret+= ap.currActive;
		}
		this.totalAchievement = ret;
		return ret;
	}
	
	public string GetUnlockedMap(){
		String ret = string.Empty;
		
		foreach(int s in unlockedMap){
			ret+=s+";";
		}
		
		return ret;
	}
        
	/// <summary>
	/// Counts '&amp;&amp;' records in a GetUnlockedRobo string.
	/// </summary>
	public static int GetUnlockedRoboCount(string unlockedrobos)
	{
		var count = unlockedrobos.Split(new string[]{"&&"}, StringSplitOptions.RemoveEmptyEntries).Length;
        return count;
	}


	public static List<string> GetTopRobo(string toprobos)
	{
		string ret = string.Empty;
		string[] arr = toprobos.Split(new string[]{";"},StringSplitOptions.RemoveEmptyEntries);
		List<string> ordersTmp = new List<string>(arr);
		return ordersTmp;
	}
}
