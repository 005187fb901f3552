/*
 * Tutorial pager. On first entry it builds one panel per how-to page under a grid. Each panel gets
 * previous and next buttons where a neighbouring page exists, a row of page icons marking its own
 * position, and a numbered background sprite. Paging slides this whole object sideways by one grid
 * cell with iTween, and the lock taken by OnButtonPush stays set until the slide completes, so
 * taps during a slide are ignored. Panels are built once and reused on later entries, and
 * SetCloseButtonCallbackTarget needs them to exist.
 */
using UnityEngine;

public class UIHowTo : UIController
{
    [SerializeField]
    private GameObject m_HowToPanel_Prefab;
    [SerializeField]
    private GameObject m_HowToPanel_Prefab_Landscape;

    [SerializeField]
    private GameObject m_NextButton_Prefab;
    [SerializeField]
    private GameObject m_PrevButton_Prefab;

    [SerializeField]
    private GameObject m_PageIcon;

    [SerializeField]
    private UIGrid m_Grid;

    private PanelAndPageIconPair[] m_HowToPanels;

    private string m_SpriteName = "bg_howto";    // スプライトの名前(00,01と連番足される)

    const float m_ViewSize = 1200.0f;

    [SerializeField]
    float m_LandScpePageIcon_Y = -400.0f;

    protected override void OnEnter()
    {
        if (App.GameControl.LandscapeMode == true)
        {
            // Landscape pages are 1200 units apart, which is also the step the paging buttons move
            // by.
            m_Grid.cellWidth = m_ViewSize;
        }

        // 設定
        this.transform.localPosition = new Vector3(0, this.transform.localPosition.y, this.transform.localPosition.z);

        // チュートリアルを生成
        if (m_HowToPanels == null)
        {
            // An entry whose prefab or panel could not be obtained stays at its default value with
            // a null panel, which SetCloseButtonCallbackTarget skips.
            m_HowToPanels = new PanelAndPageIconPair[App.GameControl.HowToPanelNum];

            for (int num = 0; num < App.GameControl.HowToPanelNum; num++)
            {
                GameObject instance = null;
                if (App.GameControl.LandscapeMode == true)
                {
                    instance = (GameObject)Instantiate(m_HowToPanel_Prefab_Landscape);
                }
                else
                {
                    instance = (GameObject)Instantiate(m_HowToPanel_Prefab);
                }
                if (instance == null)
                {
                    continue;
                }

                // Setting parent this way keeps the world position, which is why local position
                // and scale are reset at the end.
                instance.transform.parent = m_Grid.transform;

                m_HowToPanels[num].m_Panel = instance.GetComponent<UIPanel>();
                if (m_HowToPanels[num].m_Panel == null)
                {
                    continue;
                }

                Transform PrevButtonLocator = this.m_HowToPanels[num].m_Panel.transform.FindChild("PrevButtonLocator");
                Transform NextButtonLocator = this.m_HowToPanels[num].m_Panel.transform.FindChild("NextButtonLocator");

                // '前へ'ボタン
                if (num != 0)
                {
                    // The first page gets no previous button and the last page gets no next
                    // button, so paging can never leave the page range.
                    var go = (GameObject)Instantiate(m_PrevButton_Prefab);
                    if (go != null)
                    {
                        go.transform.parent = PrevButtonLocator;
                        go.transform.localPosition = Vector3.zero;
                        var ButtonMessage = go.GetComponent<UIButtonMessage>();
                        if (ButtonMessage != null)
                        {
                            // This sends the button's message to this object rather than to
                            // whatever target the prefab had.
                            ButtonMessage.target = this.gameObject;
                        }
                    }
                }

                // '次へ'ボタン
                if (num != App.GameControl.HowToPanelNum - 1)
                {
                    var go = (GameObject)Instantiate(m_NextButton_Prefab);
                    if (go != null)
                    {
                        go.transform.parent = NextButtonLocator;
                        go.transform.localPosition = Vector3.zero;
                        var ButtonMessage = go.GetComponent<UIButtonMessage>();
                        if (ButtonMessage != null)
                        {
                            ButtonMessage.target = this.gameObject;
                        }
                    }
                }

                // 画面下段のページアイコンを配置
                if (App.GameControl.HowToPanelNum > 1)
                {
                    // Icons are spaced evenly between the two locators. With 3 pages, Prev x -300
                    // and Next x 300, diff is 150 and the icons land at -150, 0 and 150. A single
                    // page gets no icons.
                    Vector3 diff = (NextButtonLocator.localPosition - PrevButtonLocator.localPosition) / (App.GameControl.HowToPanelNum + 1);
                    m_HowToPanels[num].m_PageIcons = new PageIcon[App.GameControl.HowToPanelNum];
                    for (int icon_num = 0; icon_num < App.GameControl.HowToPanelNum; icon_num++)
                    {
                        var go = NGUITools.AddChild(this.m_HowToPanels[num].m_Panel.gameObject, m_PageIcon);
                        if (go == null)
                        {
                            continue;
                        }

                        m_HowToPanels[num].m_PageIcons[icon_num] = go.GetComponent<PageIcon>();
                        if (m_HowToPanels[num].m_PageIcons[icon_num] == null)
                        {
                            continue;
                        }

                        // Only the icon whose index matches this panel's page shows the
                        // current-page sprite.
                        m_HowToPanels[num].m_PageIcons[icon_num].SetNowPage(num == icon_num);
                        m_HowToPanels[num].m_PageIcons[icon_num].transform.localPosition = PrevButtonLocator.localPosition + diff * (icon_num + 1);

                        if (App.GameControl.LandscapeMode == true)
                        {
                            // In landscape only the height is replaced by the serialized Y; the
                            // computed x is kept.
                            m_HowToPanels[num].m_PageIcons[icon_num].transform.localPosition = new Vector3(m_HowToPanels[num].m_PageIcons[icon_num].transform.localPosition.x, m_LandScpePageIcon_Y, m_HowToPanels[num].m_PageIcons[icon_num].transform.localPosition.z);
                        }
                    }
                }

                Transform tex = instance.transform.FindChild("Sprite");
                if (tex != null)
                {
                    UISprite Sprite = tex.gameObject.GetComponent<UISprite>();
                    if (Sprite != null)
                    {
                        // D2 zero-pads the page index, so page 3 uses sprite "bg_howto03".
                        Sprite.spriteName = m_SpriteName + num.ToString("D2");
                    }
                }

                instance.transform.localPosition = Vector3.zero;
                instance.transform.localScale = Vector3.one;

                NGUITools.SetActive(instance, true);
            }

            // Reposition lays the new panels out along the grid at cellWidth spacing.
            this.m_Grid.Reposition();
        }
    }

    // チュートリアル移動完了
    private void OnCompleteMoveHowTo()
    {
        // Unlocks paging when the slide's oncomplete message arrives.
        this.ButtonLock = false;
    }

    /// <summary>
    /// 閉じるボタンのコールバック先を設定する
    /// </summary>

    public void SetCloseButtonCallbackTarget(GameObject target)
    {
        // Needs OnEnter to have built m_HowToPanels. Each panel's "Button Close" child is
        // redirected to the given target.
        for (int i = 0; i < this.m_HowToPanels.GetLength(0); i++)
        {
            if (this.m_HowToPanels[i].m_Panel == null)
            {
                continue;
            }

            Transform go = this.m_HowToPanels[i].m_Panel.transform.FindChild("Button Close");
            if (go == null)
            {
                continue;
            }

            var ButtonMessage = go.gameObject.GetComponent<UIButtonMessage>();
            if (ButtonMessage == null)
            {
                continue;
            }

            ButtonMessage.target = target;
        }
    }

    // 説明移動(次へ)
    private void OnPushNextHowTo()
    {
        this.OnButtonPush(() =>
        {
            // Moving the container left by one cell brings the next panel into view, for example x
            // goes from 0 to -1200 in landscape.
            float next_pos = this.transform.localPosition.x - m_Grid.cellWidth;
            iTween.MoveTo(this.gameObject, iTween.Hash("x", next_pos, "islocal", true, "oncomplete", "OnCompleteMoveHowTo"));
        });
    }

    // 説明移動(前へ)
    private void OnPushPrevHowTo()
    {
        this.OnButtonPush(() =>
        {
            // This moves in the opposite direction; because the first page has no previous button,
            // x never goes above 0.
            float next_pos = this.transform.localPosition.x + m_Grid.cellWidth;
            iTween.MoveTo(this.gameObject, iTween.Hash("x", next_pos, "islocal", true, "oncomplete", "OnCompleteMoveHowTo"));
        });
    }

    /// <summary>
    /// Per-page record; m_PageIcons stays null when there is only one page.
    /// </summary>
    struct PanelAndPageIconPair
    {
        public UIPanel m_Panel;
        public PageIcon[] m_PageIcons;
    }
}
