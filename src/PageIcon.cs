/// <summary>
/// Switches a page indicator between its current-page and other-page child sprites, which Awake
/// finds by name; SetNowPage keeps exactly one of them active.
/// </summary>
class PageIcon : UnityEngine.MonoBehaviour
{
    UnityEngine.GameObject m_IconNowPage;
    UnityEngine.GameObject m_IconPage;

    void Awake()
    {
        m_IconNowPage = transform.FindChild("Sprite (icon_nowpage)").gameObject;
        m_IconPage    = transform.FindChild("Sprite (icon_page)").gameObject;
    }

    public void SetNowPage(bool is_nowpage)
    {
        NGUITools.SetActive(m_IconNowPage, is_nowpage);
        NGUITools.SetActive(m_IconPage, !is_nowpage);
    }
}
