/*
 * On Awake, spawns one copy of the prefab under this transform; while selected in the editor, it
 * draws a yellow wire box matching the prefab's NGUI widget bounds.
 */
using UnityEngine;
using Telsatix.GameLibrary;

/// <summary>
/// プレハブを展開し、ヒエラルキー上にObjectを展開する
/// </summary>
[AddComponentMenu("NGUI/Extension/UIPlaceHolder")]
public class UIPlaceHolder : MonoBehaviour
{
	[SerializeField] private GameObject prefab;

	private void Awake()
	{
		GameObject placeHolder = Instantiate(prefab) as GameObject;
		UnityUtility.AttachChild(transform, placeHolder.transform);
    }

	// 実行中も表示してほしい場合はOnDrawGizmosSelectedを削除して
	// OnDrawGizmosのみに変更する
	private void OnDrawGizmosSelected()
	{
	    Gizmos.color = Color.yellow;
	    if(null != prefab)
	    {
			// A throwaway instance exists only to measure its bounds and is destroyed right after.
			GameObject placeHolder = Instantiate(prefab) as GameObject;
			Bounds worldMatrixBounds = NGUIMath.CalculateAbsoluteWidgetBounds(placeHolder.transform);

	        Vector3 v3 = transform.lossyScale;
	        Vector3 v3size = worldMatrixBounds.size;
	        // Size is scaled per axis by lossyScale: 200 by 100 at scale 0.01 draws a 2 by 1 box.
	        Gizmos.DrawWireCube(transform.TransformPoint(worldMatrixBounds.center), new Vector3(v3.x * v3size.x, v3.y * v3size.y, v3.z * v3size.z));

			DestroyImmediate(placeHolder);
	    }
	}
}
