/*
 * Tagged-set node with strict child parsing that rebuilds its content from Children before each
 * Write.
 */
namespace Mail
{
[___0__(14)]
internal class BerTaggedSet : BerStructured {

	#region 함수 
	public BerTaggedSet() : base(BerTag.TaggedSet, true) {
		Constructed = true;
	}

	public override void Write(BerStreamWriter writer) {
		UpdateRawData();

		base.Write(writer);
	}

		#endregion
}
}
