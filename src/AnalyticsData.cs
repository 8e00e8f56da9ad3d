/*
 * Serializable analytics record saved to its own file; its getters build the flag table and the ad
 * dictionary whenever their backing fields are null, so callers never see null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnalyticsData {
	private bool[] _achievedNumbers;
	private Dictionary<int, bool> _adsWatched;
	
	public bool[] achievedNumbers {
		get {
			if (_achievedNumbers == null) {
				// Nine flags, one per cube from 2048 to 524288 in doubling order; Log depends on
				// that order.
				_achievedNumbers =  new bool[] {
					false /*cube_2048*/,
					false /*cube_4096*/,
					false /*cube_8192*/,
					false /*cube_16384*/,
					false /*cube_32768*/,
					false /*cube_65536*/,
					false /*cube_131072*/,
					false /*cube_262144*/,
					false /*cube_524288*/
				};
			}

			return _achievedNumbers;
		}
	}

	public Dictionary<int, bool> adsWatched {
		get {
			if (_adsWatched == null) {
				_adsWatched = new Dictionary<int, bool>() {
					{70, false},
					{100, false},
					{140, false},
					{220, false},
					{300, false},
					{550, false}
				};
			}

			return _adsWatched;
		}
	}

	public int firstStartTimestamp = 0;
	public int playTime = 0;
	
	public bool playTime_1000 = false;
	public bool playTime_1800 = false;
	public bool playTime_2300 = false;

	public int adsCount = 0;
	
	public int lastRateUsTimestamp  = 0;
	public int rateUsLevel 			= 0;

	public void Log() {
		var number = 2048;
		
		// Index i pairs with 2048 doubled i times, so index 0 prints cube2048 and index 8 prints
		// cube524288.
		for (int i = 0; i < achievedNumbers.Length; i++) {
			Debug.Log(string.Format("cube{0} = {1}", number, achievedNumbers[i]));
			number *= 2;
		}
	}
}
