// Stand-in for the UnityEngine.UI namespace, which the scripts import: a text label.
namespace UnityEngine.UI {

	public class Text : Behaviour {
	}
}
