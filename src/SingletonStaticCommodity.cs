/// <summary>
/// Base of a commodity that the scene holds once, reached as SingletonStaticCommodity&lt;T&gt;.i.
/// </summary>
public class SingletonStaticCommodity<T> : Commodity where T : Commodity {

	private static T instance;

	public static T i {
		get {
			if (instance == null) {
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
