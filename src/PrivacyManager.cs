/// <summary>
/// Keeps the player's consent to targetted ads, and asks for it with its dialog.
/// </summary>
public class PrivacyManager : SingletonMonoBehaviour<PrivacyManager> {

	public PrefsId targettedAdsConsent;
	public MessageBoxView consentDialog;

	public bool areTargettedAdsAllowed(bool askConsent) {
		bool allowed = targettedAdsConsent.getBool(false);
		if (!allowed && askConsent && consentDialog != null) {
			consentDialog.open();
		}
		return allowed;
	}
}
