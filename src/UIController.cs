/*
 * Base for UI pages. Open and Close set the object's active state, and Unity's OnEnable and
 * OnDisable then clear the button lock and call the OnEnter and OnExit hooks that subclasses
 * override. OnButtonPush runs a press action only while the component is enabled and unlocked,
 * then locks. One press is accepted until a subclass clears ButtonLock or the page is enabled or
 * disabled again. Root finds the UI root for the current orientation once and caches it in a
 * static field shared by every page.
 */
using UnityEngine;

/// <summary>
/// 各UIページの基底
/// </summary>

public class UIController : MonoBehaviour
{
	/// <summary>
	/// UIを開く
	/// </summary>
	
	virtual public void Open()
	{ 
		NGUITools.SetActive(this.gameObject, true);
	}
	
	/// <summary>
	/// UIを閉じる
	/// </summary>
	
	virtual public void Close()
	{
		NGUITools.SetActive(this.gameObject, false);
	}

	/// <summary>
	/// 有効化時の処理
	/// </summary>

	virtual protected void OnEnter(){}

	/// <summary>
	/// 無効化時の処理
	/// </summary>
	
	virtual protected void OnExit(){}

    /// <summary>
    /// 有効化された時
    /// </summary>

    void OnEnable()
    {
        ButtonLock = false;
        OnEnter();
    }
	
	/// <summary>
	/// 無効化された時
	/// </summary>

	void OnDisable()
	{
        ButtonLock = false;
		OnExit();
	}

	/// <summary>
	/// ボタンが押されたら
	/// </summary>

	protected void OnButtonPush(System.Action action)
	{
        if (this.enabled == false)
        {
            return;
        }

		if(this.ButtonLock == true)
		{
			return;
		}
		
		action();
		
		// The lock is set only after the action returns, so an action may call OnButtonPush again
		// and that inner call still runs.
		this.ButtonLock = true;
	}

	/// <summary>
	/// ボタンのロック化
	/// </summary>

	protected bool ButtonLock
	{
		get
		{
			return m_ButtonLock;
		}

		set
		{
            m_ButtonLock = value;
		}
	}

    public UIRoot Root
    {
        get
        {
            if (m_RootUI == null)
            {
                string name = " Portrait";
                if (App.GameControl.LandscapeMode == true)
                {
                    name = " Landscape";
                }
                // The suffix comes from the orientation, so landscape looks up "Common/UI Root
                // (2D) Landscape". A miss returns null without caching, so the next call searches
                // again.
                GameObject root = GameObject.Find("Common/UI Root (2D)" + name);

                if (root == null)
                {
                    return null;
                }

                m_RootUI = root.GetComponent<UIRoot>();
            }

            return m_RootUI;
        }
    }
	
	bool					m_ButtonLock; 
    static UIRoot m_RootUI;
}
