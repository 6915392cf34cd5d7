/// <summary>
/// Logger whose Info ignores every message it receives.
/// </summary>
[___0__(1)]
internal class NullLogger : __0_000_0_
{
  	public void Info(string _0)
	{
	}
}
