using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial's pages, the children named after them. A page marked shown is complete and is not
/// shown again.
/// </summary>
public class Tutorials : SingletonMonoBehaviour<Tutorials> {

	private HashSet<string> activePages = new HashSet<string>();
	private HashSet<string> completePages = new HashSet<string>();

	public void showPage(string name) {
		if (completePages.Contains(name)) {
			return;
		}
		activePages.Add(name);
		setPageObjectActive(name, true);
	}

	public void hidePage(string name) {
		activePages.Remove(name);
		setPageObjectActive(name, false);
	}

	public void markPageShown(string name) {
		completePages.Add(name);
		hidePage(name);
	}

	public bool isPageComplete(string name) {
		return completePages.Contains(name);
	}

	public bool isPageActive(string name) {
		return activePages.Contains(name);
	}

	public bool isAnyPagesActive() {
		return activePages.Count > 0;
	}

	/// <summary>
	/// Shows the page after delay seconds, if the condition then allows it.
	/// </summary>
	public void showPageDelayed(string name, float delay, Func<bool> condition = null) {
		StartCoroutine(showAfter(name, delay, condition));
	}

	private IEnumerator showAfter(string name, float delay, Func<bool> condition) {
		yield return new WaitForSeconds(delay);
		if (condition == null || condition()) {
			showPage(name);
		}
	}

	private void setPageObjectActive(string name, bool active) {
		for (int n = 0; n < transform.childCount; n++) {
			GameObject page = transform.GetChild(n).gameObject;
			if (page.name == name) {
				page.SetActive(active);
			}
		}
	}
}
