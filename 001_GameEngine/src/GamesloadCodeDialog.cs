/*
 * Dialog that sends the code typed into its text field as a voucher redemption and shows the
 * server reply in a small popup. Awake hooks TextFieldEdited, so every edit upper-cases the text
 * and greys out the OK button while the field is empty. OK, or Enter while the field has focus,
 * calls OkPressed, and the reply arrives in RedeemVoucherReply. A successful redemption, or
 * StopAsking, clears the saved ask flag and destroys the dialog.
 */
using UnityEngine;

public class GamesloadCodeDialog : MonoBehaviour
{
    public UITextField codeField;

    public UIButton okButton;

    private bool editedInProgress;

    private void Awake()
    {
        codeField.AddValueChangedDelegate(new EZValueChangedDelegate(TextFieldEdited));
    }

    private string Code
    {
        get
        {
            return codeField.text;
        }
    }

    public void OkPressed()
    {
        // An empty code sends nothing, which matches the disabled OK button.
        if (Code.Length < 1)
        {
            return;
        }

        MessageCreator._RedeemVoucher(new DelegateRedeemVoucher(RedeemVoucherReply), true, Code);
    }

    public void StopAsking()
    {
        SaveManager.SetAskGamesloadCode(false);
        CloseDialog();

        var popup = SimplePopup._PopupSmall();
        popup.Initialize(string.Empty, Translations.GetString(1720), true, -35);
    }

    public void CloseDialog()
    {
        Destroy(gameObject);
    }

    public void RedeemVoucherReply(string error, string description)
    {
        Debug.Log(description);
        var popup = SimplePopup._PopupSmall();

        // A null error means success; on error the dialog stays open so another code can be tried.
        if (error == null)
        {
            CloseDialog();
            SaveManager.SetAskGamesloadCode(false);
            popup.Initialize(string.Empty, description, true, -35);
        }
        else
        {
            Debug.Log(error);
            popup.Initialize(string.Empty, error, true, -35);
        }
    }

    // Handle text changed events
    private void TextFieldEdited(IUIObject obj)
    {
        // Writing field.Text below raises this delegate again, and the flag makes that nested call
        // return at once instead of recursing.
        if (editedInProgress)
        {
            return;
        }

        editedInProgress = true;

        var field = (obj as UITextField);
        if (field.Text.Length == 0)
        {
            okButton.controlIsEnabled = false;
            okButton.spriteText.SetColor(Color.gray);
        }
        else
        {
            okButton.controlIsEnabled = true;
            okButton.spriteText.SetColor(Color.white);
        }

        field.Text = field.Text.ToUpper();

        editedInProgress = false;
    }

    private void Update()
    {
        // Listen to ENTER key press

        if (Input.GetKeyUp(KeyCode.Return) ||
            Input.GetKeyUp(KeyCode.KeypadEnter))
        {
            if (UIManager.instance.FocusObject == codeField)
            {
                OkPressed();
            }
        }
    }
}
