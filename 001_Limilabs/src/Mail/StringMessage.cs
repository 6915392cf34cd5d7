/*
 * Message built by loading the given text into new MessageContent created with the options.
 */
namespace Mail
{
[CodeSize(0)]
internal class StringMessage : MessageBase {

		#region 변수
internal StringMessage(string text, MessageOptions options) {
	Content = new MessageContent(options);
	Content.Load(text);
}
		#endregion
}
}
