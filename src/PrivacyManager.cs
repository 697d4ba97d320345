/// <summary>
/// Keeps the player's consent to targetted ads, and asks for it with its dialog, whose answer it
/// stores.
/// </summary>
public class PrivacyManager : SingletonMonoBehaviour<PrivacyManager> {

	public PrefsId targettedAdsConsent;
	public MessageBoxView consentDialog;

	void Awake() {
		if (consentDialog != null) {
			consentDialog.resultListeners.AddListener(consentAnswered);
		}
	}

	/// <summary>
	/// OK in the consent dialog allows targetted ads; any other button does not.
	/// </summary>
	private void consentAnswered(MessageBox.Result result) {
		targettedAdsConsent.setInt(result == MessageBox.Result.OK ? 1 : 0);
	}

	public bool areTargettedAdsAllowed(bool askConsent) {
		bool allowed = targettedAdsConsent.getBool(false);
		if (!allowed && askConsent && consentDialog != null) {
			consentDialog.open();
		}
		return allowed;
	}
}
