/*
 * Maps a time in seconds to a rank message. It reads rank thresholds from a CSV text resource
 * once, caches them in a static list, and looks up the message text through App.UI.GetGameMessage.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Message;

public class RankMaker {
	
	const string rankCSVFilePath = "Message/rank";
	
	static List<Hashtable> rankList;
	
	public static string GetRankStringForTime(float seconds) {
		LoadRankListIfNeeded();
		
		Hashtable rank = null;
		
		// The list is sorted by minTime in descending order, so the first entry strictly below
		// seconds is the highest threshold passed. With thresholds 60, 30 and 0, a time of 45
		// picks 30, exactly 30 picks 0, and 0 or less matches nothing and returns an empty string.
		foreach(var entry in rankList) {
			float minTime = (float)entry["minTime"];
			if(seconds > minTime) {
				rank = entry;
				break;
			}
		}
		
		if(rank == null) {
			return string.Empty;
		}
		
		// messageId must name a Game_msg member, or Enum.Parse throws.
		var id = (Game_msg)Enum.Parse(typeof(Game_msg), (string)rank["messageId"]);
		string text = App.UI.GetGameMessage(id);
		
		return rank == null ? string.Empty : text;
	}
	
	static void LoadRankListIfNeeded() {
		if(rankList != null) {
			return;
		}
		
		rankList = new List<Hashtable>();
		
		TextAsset csv = (TextAsset)Resources.Load( rankCSVFilePath ,typeof(TextAsset) );
		// Each non-empty line holds messageId,minTime.
		string[] lines = csv.text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		foreach(var line in lines){
			var data = line.Split(',');
			string messageId = data[0];
			float minTime = float.Parse(data[1]);
			
			var entry = new Hashtable();
			entry.Add("messageId", messageId);
			entry.Add("minTime", minTime);
			rankList.Add(entry);
		}
		
		rankList.Sort((x, y) => {
			var valX = (float) x["minTime"];
			var valY = (float) y["minTime"];
			if(valX == valY) {
				return 0;
			}
			return (valX - valY) < 0 ? 1 : -1;
		});
	}
}
