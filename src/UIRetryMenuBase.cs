/*
 * Base class for the post-stage menus. It binds NGUI buttons to handler names by child path and
 * supplies the retry, stage select and return-to-title transitions. Each transition runs inside
 * OnButtonPush, tells the game controller it is starting, fades out over 1.0 seconds, sends a
 * completion message, fades back in, closes the menu and clears ButtonLock.
 */
using UnityEngine;

public class UIRetryMenuBase : UIController
{
    /// <summary>
    /// Pairs a child path under this transform with the name of the method UIButtonMessage should
    /// call.
    /// </summary>
    protected struct ButtonCallbackInfo
    {
        string m_ObjectName;
        string m_FunctionName;
        public ButtonCallbackInfo(string obj_name, string func_name)
        {
            m_ObjectName = obj_name;
            m_FunctionName = func_name;
        }
        public string Object_Name
        {
            get { return m_ObjectName; }
        }
        public string Function_Name
        {
            get { return m_FunctionName; }
        }
    };

    protected void AttachEventToButtonMessage(ref ButtonCallbackInfo info)
    {
        AttachEventToButtonMessage(info.Object_Name, info.Function_Name);
    }

    /// <summary>
    /// Does nothing when the child or its UIButtonMessage is missing, so callers can list optional
    /// buttons.
    /// </summary>
    protected void AttachEventToButtonMessage(string button_name, string event_func_name)
    {
        //	ボタン用のコンポーネント取得
        Transform uit = this.transform;
        Transform btn = uit.FindChild(button_name);
        if (btn == null)
        {
            return;
        }
        UIButtonMessage msg = btn.gameObject.GetComponent<UIButtonMessage>();
        if (msg == null)
        {
            return;
        }

        // NGUI then sends functionName to this GameObject when the button is pressed, so the
        // handler name must match a method on this object.
        msg.target = this.gameObject;
        msg.functionName = event_func_name;
    }

    // タイトル戻るボタンに呼ばれる
    protected virtual void OnPushReturnTitle()
    {
        OnButtonPush(
            delegate
            {
                App.GameControl.SendMessage("OnRequestTitleFadeStart");
                App.UI.FadeOut(
                    delegate
                    {
                        App.GameControl.SendMessage("OnCompleteTitleFadeOut");

                        // The state change to MENU happens while the screen is fully faded, before
                        // the fade-in starts.
                        App.State.Change(ApplicationManager.STATE.MENU);

                        App.UI.FadeIn(null, 1.0f);

                        // Close runs inside the fade-out callback, after the game controller has
                        // received the complete message.
                        Close();
                        ButtonLock = false;
                    }, 1.0f);
            }
        );
    }

    // ステージセレクトボタンに呼ばれる
    protected virtual void OnPushStageSelect()
    {
        OnButtonPush(
            delegate
            {
                App.GameControl.SendMessage("OnRequestStageSelectFadeStart");
                App.UI.FadeOut(
                    delegate
                    {
                        App.GameControl.SendMessage("OnCompleteStageSelectFadeOut");
                        App.UI.FadeIn(null, 1.0f);
                        Close();
                        ButtonLock = false;
                    }, 1.0f);
            }
        );
    }
    
    // リトライボタンに呼ばれる
    protected virtual void OnPushRetry()
    {
        OnButtonPush(
            delegate
            {
                App.GameControl.SendMessage("OnRequestRetryFadeStart");
                App.UI.FadeOut(
                    delegate
                    {
                        App.GameControl.SendMessage("OnCompleteRetryFadeOut");
                        // Only retry passes a fade-in callback, so the controller learns when the
                        // retried stage is fully visible.
                        App.UI.FadeIn(
                            delegate
                            {
                                App.GameControl.SendMessage("OnCompleteRetryFadeIn");
                            });
                        Close();
                        ButtonLock = false;
                    }, 1.0f);
            }
        );
    }

}
