/*
 * Strict-parsing constructed node that re-renders its content from Children before each Write.
 */
namespace Mail
{
[___0__(14)]
internal class BerSet : BerStructured {

	#region 함수 
	public BerSet() : base(BerTag.Set, true) {
		Constructed = true;
	}

	public override void Write(BerStreamWriter writer) {
		UpdateRawData();

		base.Write(writer);
	}

		#endregion
}
}
