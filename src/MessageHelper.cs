/*
 * Fills this object's UILabel from the message tables. The coroutine tries again every frame until
 * it succeeds. m_CommonMessage picks the common table or the game table.
 */
using UnityEngine;
using System.Collections;

public class MessageHelper : MonoBehaviour
{
    [SerializeField]
    private string m_Mesage_ID = null;

    [SerializeField]
    private bool m_CommonMessage = false;

    private bool m_Complete = false;

    /// <summary>
    /// Each frame it fetches the label again and stops only once a non-empty message has been
    /// written. A missing label or an empty lookup therefore just keeps the loop running.
    /// </summary>
    IEnumerator Start()
    {
        while (m_Complete == false)
        {
            UILabel label = gameObject.GetComponent<UILabel>();
            if (label != null)
            {
                if (m_CommonMessage == true)
                {
                    // Enum.Parse throws if m_Mesage_ID does not name a Common_msg member, and the
                    // exception ends the coroutine.
                    Message.Common_msg id = (Message.Common_msg)System.Enum.Parse(typeof(Message.Common_msg), m_Mesage_ID);
                    string Ret = App.UI.GetCommonMessage(id);
                    if (string.IsNullOrEmpty(Ret) == false)
                    {
                        label.text = Ret;
                        m_Complete = true;
                    }
                }
                else
                {
                    Message.Game_msg id = (Message.Game_msg)System.Enum.Parse(typeof(Message.Game_msg), m_Mesage_ID);
                    string Ret = App.UI.GetGameMessage(id);
                    if (string.IsNullOrEmpty(Ret) == false)
                    {
                        label.text = Ret;
                        m_Complete = true;
                    }
                }
            }

            yield return null;
        }
    }

}
