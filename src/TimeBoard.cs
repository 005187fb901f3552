/*
 * Splits a time, capped at 999.9, into whole and tenths text for two labels. "##0.0" with the
 * invariant culture rounds to one decimal with a '.' separator, so 12.34 gives "12" and "3", and
 * 0.04 gives "0" and "0".
 */
using System;
using UnityEngine;

public class TimeBoard : MonoBehaviour {
	
	[SerializeField]
	UILabel intLabel;
	
	[SerializeField]
	UILabel minLabel;
	
	public void SetTime(float time) {
		if(time > 999.9f) {
			time = 999.9f;
		}
		
		var splits = time.ToString("##0.0", System.Globalization.CultureInfo.InvariantCulture).Split('.');
		
		string intText = splits[0];
		string minText = splits[1];
		
		intLabel.text = intText;
		minLabel.text = minText;
	}
}
