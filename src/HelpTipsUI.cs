/*
 * Opens the help window and writes the given title and text into its Title and Text labels. ShowUI
 * calls Awake, which sets the static Instance, before it runs the callback.
 */
using Shark;

// 帮助窗口
public class HelpTipsUI : ComponentBase
{
    private static HelpTipsUI Instance;

    public override void Awake()
    {
        Instance = this;
    }

    public static void OpenWaitBox(string sText, string sTitle)
    {
        UIManager.ShowUI(UIInfo.HelpTipsUI, (bool bSync, object[] param) =>
        {
            Instance.transform.Find("Title").GetComponent<UILabel>().text = sTitle;
            Instance.transform.Find("Text").GetComponent<UILabel>().text = sText;
        });
    }
}
