// Stand-in for the UnityEngine.Scripting namespace, which the scripts import.
namespace UnityEngine.Scripting {

	public sealed class PreserveAttribute : System.Attribute { }
}
