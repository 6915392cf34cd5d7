/*
 * Parses the server greeting into GreetingInfo by trying the status message first and then each
 * line, stopping at the first one that parses; if none does, Info keeps its freshly constructed
 * state.
 */
namespace Limilabs.Client.IMAP
{
    class Greeting
    {
		readonly GreetingInfo _info;
		public GreetingInfo Info
		{
			get { return this._info; }
		}

		public Greeting(ImapResponse response)
		{
			this._info = new GreetingInfo();

			if (this.Info.TryParse(response.Message)) return;

			foreach (string line in response.Lines)
			{
				if (this.Info.TryParse(line)) return;
			}
		}
    }
}
