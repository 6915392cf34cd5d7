/*
 * Holds one root element loaded from a stream and rethrows any load failure as an Exception
 * carrying the cause. It finds descendants by slash-separated child indexes.
 */
using System;
using System.IO;
namespace Mail
{
[___0__(228)]
internal class BerDocument {

	#region 함수 
	#region 변수 

	private BerBase root;
	#endregion
	public BerBase Root {
		get { return root; }
		set { root = value; }
	}

		#region 헤더파일
	public BerDocument() {
	}

	public BerDocument(BerBase value) {
		Root = value;
	}

	public void Load(Stream stream) {
		try {
			var decoder = new BerDecoder(stream);

			Root = decoder.ReadObject();
		}
		catch (Exception ex) {
			throw new Exception(StringTable.Get(""), ex);
		}
	}

	public T GetRequired<T>(string path) where T : BerBase {
		var t = Find<T>(path);

		if (t == null) {
			throw new Exception(StringTable.Get(""));
		}

		return t;
	}

	/// <summary>
	/// Each segment steps into the current node's Children, so "1/0" takes the root's second child,
	/// then that child's first. A non-structured or null node, or a negative or out-of-range index,
	/// yields null.
	/// </summary>
	public T Find<T>(string path) where T : BerBase {
		var indexes = Array.ConvertAll<string, int>(path.Split('/'), int.Parse);

		var node = Root;

		foreach (var index in indexes) {
			var structured = node as BerStructured;

			if (structured == null) {
				return default(T);
			}

			if (index < 0) {
				return default(T);
			}

			try {
				node = structured.Children[index];
			}
			catch (ArgumentOutOfRangeException) {
				return default(T);
			}
		}

		return (T)((object)node);
	}

		#endregion
	#endregion
}
}
