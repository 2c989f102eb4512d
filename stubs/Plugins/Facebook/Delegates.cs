// Stand-in for the Facebook SDK 6 delegates and HttpMethod.
namespace Facebook {
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
	public delegate void FacebookDelegate(FBResult result);
	public enum HttpMethod { GET, POST }
}
