/*
 * Pre-game bonus item picker. Open resets the selection to empty and pops the panel up from 1%
 * scale over 0.3 seconds. Item buttons add up to three distinct items and slot buttons remove
 * them. Each change refreshes the slot sprites and enables the start button only when the total
 * cost is affordable. Starting spends the money, hands the list to the game controller, shrinks
 * the panel closed and fades out into the game state.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIItemSelect : UIController
{
    private const float SHRUNK_SCALE = 0.01f;

    [SerializeField]
    UIButtonMessage m_CloseButtonMessage;   // 閉じるボタン

    [SerializeField]
    UIButton        m_StartButton;

    [SerializeField]
    GameObject      m_ScaleObject;

    private List<Item.Type> bonusItems;
    [SerializeField]
    private UISprite[] currentBonusItems;

    public override void Open()
    {
        // UI表示
        base.Open();

        bonusItems = new List<Item.Type>();
        this.UpdateCurrentBonusItems();
        this.UpdateStartButtonAvailability();
        this.m_ScaleObject.transform.localScale = new Vector3(SHRUNK_SCALE, SHRUNK_SCALE, 1.0f);
        iTween.ScaleTo(this.m_ScaleObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 0.3f, "islocal", true));

    }

    public override void Close()
    {
        // Clears the lock taken by the close press before the object is deactivated.
        ButtonLock = false;

        // UI非表示
        base.Close();
    }

    /// <summary>
    /// Shrinks the panel back to 1% and only then calls Close on this object; the button lock stays
    /// set meanwhile, so repeated presses are ignored.
    /// </summary>
    void OnPushClose()
    {
        // ボタン操作
        OnButtonPush(() =>
        {
            // アイテム選択を閉じる
            iTween.ScaleTo(this.m_ScaleObject,
                iTween.Hash("x", SHRUNK_SCALE,
                            "y", SHRUNK_SCALE,
                            "time", 0.3f,
                            "islocal", true,
                            "oncomplete", "Close",
                            "oncompletetarget", this.gameObject));
        });
    }

    /// <summary>
    /// OnPushClose runs inside this press. Its own OnButtonPush call still goes through because the
    /// lock is set only after an action returns.
    /// </summary>
    private void OnPushGameStart()
    {
        // ボタン操作
        OnButtonPush(() =>
        {
            // お金を足りない場合は開始しない
            if (SaveData.SystemSaveData.TrySpendMoney(this.CalculateCostOfItems()) == true)
            {
                // The controller gets this list object itself. The next Open creates a new list,
                // so later picks here leave it unchanged.
                App.GameControl.BonusItems = this.bonusItems;

                // 閉じる
                OnPushClose();

                var soundKey = App.GameControl.MenuBGM_Key;
                if (string.IsNullOrEmpty(soundKey) == false)
                {
                    // The menu music fades over one second, matching the screen fade before the
                    // state change.
                    App.Sound.StopBGM(soundKey, 1.0f, SoundManager.SOUND_KIND.BGM_00);
                }

                App.UI.FadeOut(() =>
                {
                    App.State.Change(ApplicationManager.STATE.GAME);
                }, 1.0f);
            }
        });
    }

    /// <summary>
    /// 閉じる時のイベント設定
    /// </summary>

    public void SetCloseButtonEvent(GameObject target, string func_name)
    {
        if(m_CloseButtonMessage == null)
        {
            return;
        }
        
        m_CloseButtonMessage.target         = target;
        m_CloseButtonMessage.functionName   = func_name;
    }
    
    private void UpdateStartButtonAvailability()
    {
        this.m_StartButton.isEnabled = SaveData.SystemSaveData.CanSpendMoney(this.CalculateCostOfItems());
    }

    private int CalculateCostOfItems()
    {
        return Item.MoneyCostOfItems(this.bonusItems);
    }

    private void TryAddItem(Item.Type itemType)
    {
        if (this.bonusItems.Contains(itemType) == true)
        {
            return;
        }
        // Caps the selection at three, the number of slot sprites UpdateCurrentBonusItems fills.
        if (this.bonusItems.Count >= 3)
        {
            return;
        }
        this.bonusItems.Add(itemType);
        this.UpdateCurrentBonusItems();
        this.UpdateStartButtonAvailability();
    }

    private void TryRemoveItem(int itemIndex)
    {
        if (this.bonusItems.Count <= itemIndex)
        {
            return;
        }
        // Later items shift forward: removing slot 1 from [Bomb, WildBall, IncreaseTime] leaves
        // [WildBall, IncreaseTime], and slot 3 then shows "no_bonus".
        this.bonusItems.RemoveAt(itemIndex);
        this.UpdateCurrentBonusItems();
        this.UpdateStartButtonAvailability();
    }

    private void UpdateCurrentBonusItems()
    {
        for (int i = 0; i < 3; i++)
        {
            if (this.bonusItems.Count <= i)
            {
                this.currentBonusItems[i].spriteName = "no_bonus";
            }
            else
            {
                // Sprite names follow the enum name, for example "bonus_Bomb".
                this.currentBonusItems[i].spriteName = "bonus_" + this.bonusItems[i].ToString();
            }
        }
    }

    private void OnPushRemoveAllOfColor()
    {
        this.TryAddItem(Item.Type.RemoveAllOfColor);
    }

    private void OnPushBomb()
    {
        this.TryAddItem(Item.Type.Bomb);
    }

    private void OnPushIncreaseTime()
    {
        this.TryAddItem(Item.Type.IncreaseTime);
    }

    private void OnPushIncreaseScore()
    {
        this.TryAddItem(Item.Type.IncreaseScore);
    }

    private void OnPushWildBall()
    {
        this.TryAddItem(Item.Type.WildBall);
    }

    private void OnPushItem1()
    {
        // Slot buttons map to zero-based list indices; TryRemoveItem ignores a press on an empty
        // slot.
        this.TryRemoveItem(0);
    }

    private void OnPushItem2()
    {
        this.TryRemoveItem(1);
    }

    private void OnPushItem3()
    {
        this.TryRemoveItem(2);
    }
}
