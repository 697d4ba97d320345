/// <summary>
/// A commodity that is paid with, such as coins.
/// </summary>
public class Currency : Commodity {
}
