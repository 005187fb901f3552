using UnityEngine;

/// <summary>
/// 状態の基底（T は状態を切り替える側）
/// </summary>
public abstract class State<T> : MonoBehaviour
{
	/// <summary>
	/// 状態に入った時
	/// </summary>
	public abstract void OnEnter();

	/// <summary>
	/// 状態から出る時
	/// </summary>
	public abstract void OnExit();
}
