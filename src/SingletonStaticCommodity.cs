/// <summary>
/// Base of a commodity that the scene holds once, reached as SingletonStaticCommodity&lt;T&gt;.i.
/// </summary>
public class SingletonStaticCommodity<T> : Commodity where T : Commodity {

	public static T i {
		get { return SingletonMonoBehaviour<T>.i; }
	}
}
