/*
 * Sets up the links menu: Start finds the link buttons under the child Main, enables five of them
 * through SetMenuItemState, and removes the GameCircle button from the scene.
 */
using UnityEngine;

public class LinksMenuManager : MonoBehaviour
{
    public UIPanelManager panelManager;

    private UIButton websiteButton;
    private UIButton forumButton;
    private UIButton facebookButton;
    private UIButton googlePlusButton;
    private UIButton twitterButton;
    private UIButton gameCircleButton;

    private void Start()
    {
        Debug.Log("Start");

        websiteButton = transform.FindChild("Main/WebsiteButton").GetComponent<UIButton>();
        forumButton = transform.FindChild("Main/ForumButton").GetComponent<UIButton>();
        facebookButton = transform.FindChild("Main/FacebookButton").GetComponent<UIButton>();
        googlePlusButton = transform.FindChild("Main/GooglePlusButton").GetComponent<UIButton>();
        twitterButton = transform.FindChild("Main/TwitterButton").GetComponent<UIButton>();
        gameCircleButton = transform.FindChild("Main/GameCircleButton").GetComponent<UIButton>();

        SetMenuItemState(websiteButton, true);
        SetMenuItemState(forumButton, true);
        SetMenuItemState(facebookButton, true);
        SetMenuItemState(googlePlusButton, true);
        SetMenuItemState(twitterButton, true);

        // The whole button object is destroyed, not just its UIButton component.
        Destroy(gameCircleButton.gameObject);
    }

    /// <summary>
    /// Enabled gives the normal state and a white label, disabled gives the disabled state and a
    /// gray label; a button without a SpriteText only changes state.
    /// </summary>
    public static void SetMenuItemState(UIButton item, bool enabled)
    {
        item.SetControlState(enabled ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
        // GetComponentInChildren checks the button's own object first, then its children, and
        // returns the first SpriteText it finds.
        SpriteText label = item.gameObject.GetComponentInChildren<SpriteText>();

        if (label != null)
        {
            label.SetColor(enabled ? Color.white : Color.gray);
        }
    }
}
