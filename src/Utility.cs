/*
 * Static helpers for the ball game: they build balls from one prefab with a material chosen by id,
 * compare angles on the circle, and read the primary press from the mouse in the editor or from
 * the first touch on a device.
 */
using UnityEngine;
using Telsatix.GameLibrary;

/// <summary>
/// Utility.
/// </summary>
public class Utility {

	private const string ballPath = "Circle3Match/Ball";

	public static Ball GenerateRandomBall() {
		// The upper bound is exclusive, so the id is 0 to 4.
		int id = Random.Range(0, Constants.ballTypes);
		return GenerateBall(id);
	}

    public static Ball GenerateRandomBall(int[] ids) {
        // ids must be non-empty: Random.Range(0, 0) returns 0, and ids[0] then throws.
        int idIndex = Random.Range(0, ids.Length);
        int id = ids[idIndex];
        return Utility.GenerateBall(id);
    }

	public static Ball GenerateBall(int id) {
		Ball b = UnityUtility.InstantiateAsset<Ball>(ballPath);
		Material m;
		// Ids past the material table become item balls that share one material, and Init still
		// gets the id unchanged.
		if(id < Constants.ballMaterials.Length) {
			m = (Material)Resources.Load(Constants.ballMaterials[id]);
		} else {
			m = (Material)Resources.Load(Constants.itemMaterial);
			b.isItem = true;
		}
		b.Init(id, m);
		return b;
	}

	/// <summary>
	/// Wraps into 0 to 360 inclusive: -30 gives 330, 725 gives 5, and 360 stays 360.
	/// </summary>
	public static float NormalizeDegree(float degree) {
		while(degree < 0f) degree += 360f;
		while(degree > 360f) degree -= 360f;
		return degree;
	}

	public static float CalculateDiffDegree(float d1, float d2) {
		d1 = NormalizeDegree(d1);
		d2 = NormalizeDegree(d2);
		float ret = d2 - d1;
		// Shifts d2 by whole turns so the result takes the signed short way round: d1 350 and d2
		// 10 give -340 at first, then 20.
		while(ret > 180f) { d2 -= 360f; ret = d2 - d1; }
		while(ret < -180f) { d2 += 360f; ret = d2 - d1; }
		return ret;
	}
	
	public static bool TouchUp() {
		if(Application.isEditor) {
			return Input.GetMouseButtonUp(0);
		} else {
			if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended) {
				return true;
			}
		}
		return false;
	}
	
	public static bool TouchDown() {
		if(Application.isEditor) {
			return Input.GetMouseButtonDown(0);
		} else {
			if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began) {
				return true;
			}
		}
		return false;
	}
	
	public static bool Touching() {
		if(Application.isEditor) {
			return Input.GetMouseButton(0);
		} else {
	        // Only the first touch counts, and any phase other than Began or Ended reads as
	        // touching.
	        if(Input.touchCount > 0 && Input.touches[0].phase != TouchPhase.Began && Input.touches[0].phase != TouchPhase.Ended) {
	            return true;
	        }
	    }
		return false;
	}
}
