/*
 * Out-of-gems prompt. Its confirm button opens the payment menu when Google services are available
 * and shows Google's error dialog otherwise.
 */
using System;

[Serializable]
public class NoGemDialog : ConfirmDialog
{
	public override void OnPush(object param)
	{
		m_msg.rect.height = 110;
		setButtonText(Datas.getArString("Common.GetMore"), Datas.getArString("Common.NotNow"));
		SetAction(Datas.getArString("Error.NeedCash"), string.Empty, OKfunction, null);
	}
	
	private void OKfunction()
	{
		if (NativeCaller.IsGoogleServiceAvailable())
		{
			MenuMgr.getInstance().PopMenu(string.Empty);
			MenuMgr.getInstance().PushPaymentMenu(Constant.PaymentBI.BuyOpen);
		}
		else
		{
			NativeCaller.ShowGoogleErrorDialog();
		}
	}
}
