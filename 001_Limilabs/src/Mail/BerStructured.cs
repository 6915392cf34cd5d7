/*
 * Base for nodes whose content is a run of nested elements. Parsing decodes the content into
 * Children, and later changes to Children re-render the content. The strict flag chooses whether a
 * failed parse throws.
 */
using System;
using System.IO;

namespace Mail
{
[___0__(201)]
internal abstract class BerStructured : BerBase {
	#region 변수 

	#endregion
	#region 변수 

	private readonly bool strict;

	private readonly NotifyingList<BerBase> children;

	public NotifyingList<BerBase> Children {
		get { return children; }
	}

		#endregion
	#region 함수 

	protected BerStructured(BerTag tag, bool throwOnError) : base(tag) {
		strict = throwOnError;
		children = new NotifyingList<BerBase>();
		Children.Changed += OnChildrenChanged;
	}
	private void OnChildrenChanged(object sender, EventArgs e) {
		UpdateRawData();
	}

	protected override void ParseRawData(byte[] data) {
		base.ParseRawData(data);

		ParseChildren(data);
	}

	protected void ParseChildren(byte[] data) {
		try {
			var decoder = new BerDecoder(new System.IO.MemoryStream(data));

			// The handler is detached so that adding the parsed children does not re-render over
			// the read bytes. Parsed children are appended to any already present.
			Children.Changed -= this.OnChildrenChanged;

			Children.AddRange(decoder.ReadAll());

			Children.Changed += this.OnChildrenChanged;
		}
		catch (Exception) {
			if (strict) {
				throw;
			}
		}
	}

	protected byte[] RenderChildren() {
		var memoryStream = new System.IO.MemoryStream();
		var writer = new BerWriter(memoryStream);

		foreach (var current in Children) {
			writer.WriteObject(current);
		}
		return memoryStream.ToArray();
	}

	/// <summary>
	/// Writes the field, not RawData, so the new bytes are not parsed back into Children again.
	/// </summary>
	public void UpdateRawData() {
		rawData = RenderChildren();
	}


		#endregion
}
}
