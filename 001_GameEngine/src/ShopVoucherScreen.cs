using UnityEngine;

/// <summary>
/// The shop page where a voucher code is typed in and redeemed for what the server gives for it.
/// </summary>
public class ShopVoucherScreen : MonoBehaviour
{
	public UITextField codeField;
	public UIButton redeemButton;

	void Awake()
	{
		redeemButton.AddValueChangedDelegate(delegate { Redeem(); });
	}

	public void Enable()
	{
		gameObject.SetActive(true);
		codeField.Text = string.Empty;
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void Redeem()
	{
		string code = codeField.Text.Trim().ToUpper();
		if (code.Length == 0)
		{
			return;
		}
		MessageCreator._RedeemVoucher(new DelegateRedeemVoucher(RedeemVoucherReply), true, code);
	}

	void RedeemVoucherReply(string error, string description)
	{
		var popup = SimplePopup._PopupSmall();
		popup.Initialize(string.Empty, error ?? description, true, -35);
		if (error == null)
		{
			codeField.Text = string.Empty;
			Shop.Instance.InfluenceCounter.PollServerForInfluenceOnce();
			CardStorage.Instance.DownloadCardsFromServer(null);
		}
	}
}
