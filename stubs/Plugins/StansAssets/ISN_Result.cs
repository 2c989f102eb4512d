// Stand-in for Stan's Assets' ISN_Result: whether an iOS native call succeeded.
public class ISN_Result {
	public bool IsSucceeded { get; private set; }
	public ISN_Result(bool succeeded) { IsSucceeded = succeeded; }
}
