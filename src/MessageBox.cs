/// <summary>
/// The kinds of dialog and the buttons a dialog reports.
/// </summary>
public static class MessageBox {

	public enum Type {
		OK, OK_CANCEL, CUSTOM
	}

	public enum Result {
		OK, CANCEL, CUSTOM1, CUSTOM2
	}
}
