using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A dialog in the scene: its content is a template filled with values, and each button reports
/// its result to the listeners the scene gives it.
/// </summary>
public class MessageBoxView : MonoBehaviour {

	[Serializable]
	public class ResultEvent : UnityEvent<MessageBox.Result> {
	}

	public MessageBox.Type type = MessageBox.Type.OK;
	public string openSoundFx = string.Empty;
	public ResultEvent resultListeners = new ResultEvent();

	[SerializeField] private string content = string.Empty;

	private string shownContent;
	private CommonValue valueDisplay;
	private CommonValue valueDisplay2;

	public string _shownContent {
		get { return shownContent ?? content; }
	}

	public CommonValue _valueDisplay {
		get { return valueDisplay; }
	}

	public CommonValue _valueDisplay2 {
		get { return valueDisplay2; }
	}

	public void open() {
		gameObject.SetActive(true);
		if (openSoundFx != string.Empty && SoundFXManager.hasInstance()) {
			SoundFXManager.i.play(openSoundFx);
		}
	}

	public string getContent() {
		return content;
	}

	public void setContent(string to) {
		content = to;
		shownContent = null;
	}

	/// <summary>
	/// Fills the content's {key} marks, given as key, value, key, value…
	/// </summary>
	public void fillTemplates(params string[] keysAndValues) {
		StringTemplate.Replaces replaces = new StringTemplate.Replaces();
		for (int n = 0; n + 1 < keysAndValues.Length; n += 2) {
			replaces.Add(keysAndValues[n], keysAndValues[n + 1]);
		}
		shownContent = StringTemplate.fill(content, replaces);
	}

	public void setValueDisplay(CommonValue v) {
		valueDisplay = v;
	}

	public void setValueDisplay2(CommonValue v) {
		valueDisplay2 = v;
	}

	public void clearValueDisplay2() {
		valueDisplay2 = null;
	}

	/// <summary>
	/// A button of the dialog: closes it and reports the result.
	/// </summary>
	public void buttonPressed(MessageBox.Result result) {
		gameObject.SetActive(false);
		resultListeners.Invoke(result);
	}
}
