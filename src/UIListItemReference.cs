/*
 * On Awake, clones the serialized prefab ten times and attaches each clone under this transform
 * through UnityUtility.AttachChild.
 */
using UnityEngine;
using Telsatix.GameLibrary;

/// <summary>
/// プレハブを展開し、ヒエラルキー上にObjectを展開する
/// </summary>
public class UIListItemReference : MonoBehaviour
{
	[SerializeField] private GameObject prefab;
	
	private void Awake()
	{
		for(int i = 0; i < 10; i++)
		{
			GameObject listItem = Instantiate(prefab) as GameObject;
			UnityUtility.AttachChild(transform, listItem.transform);
		}
	}
}
