/// <summary>
/// Yes/no popup that, after the base handling, opens the terms page when Terms is pressed.
/// </summary>
public class LanguageConfirmPopup : ZENNEDEXYesNo {
	public override void OnPushButton(string name) {
		base.OnPushButton(name);

		if (name == "Terms") {
			WebViewWindow.Open(LocalizationManager.GetValue("MSG_GENERAL_TERMS"), WebAddress.getLicenseUrl());
			return;
		}
	}
}
