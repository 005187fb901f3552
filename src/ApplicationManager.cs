using UnityEngine;

/// <summary>
/// アプリの状態遷移（状態は同じ GameObject のコンポーネント）
/// </summary>
public class ApplicationManager : MonoBehaviour
{
	public enum STATE
	{
		MENU,
		GAME,
	}

	State<ApplicationManager> m_CurrentState;

	public State<ApplicationManager> CurrentState
	{
		get { return m_CurrentState; }
	}

	void Awake()
	{
		// 現在の状態以外は止めておく
		foreach (State<ApplicationManager> state in GetComponents<State<ApplicationManager>>())
		{
			state.enabled = false;
		}
	}

	void Start()
	{
		Change(STATE.MENU);
	}

	public void Change(STATE state)
	{
		if (m_CurrentState != null)
		{
			m_CurrentState.OnExit();
			m_CurrentState.enabled = false;
		}

		// 新しい状態の OnEnter から CurrentState を参照できるよう先に設定する
		if (state == STATE.GAME)
		{
			m_CurrentState = GetComponent<AppStateGame>();
		}
		else
		{
			m_CurrentState = GetComponent<AppStateMenu>();
		}
		m_CurrentState.enabled = true;
		m_CurrentState.OnEnter();
	}
}
