/*
 * Turns a thread data line into a tree of MessageThread objects. GetThreads takes the last such
 * line and hands its parsed items to ParseThreads, which recurses through ParseThread for nested
 * groups. SetNumber stores each number as a UID or as a message number according to ResultType.
 * That property therefore has to be set before GetThreads is called.
 */
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    class ThreadResponse : UntaggedResponse
    {
        ResultType _resultType;
        /// <summary>
        /// Gets or sets the type of the result. Default value: Uids
        /// </summary>
        /// <value>The type of the result.</value>
        public ResultType ResultType
        {
			get { return this._resultType; }
			set { this._resultType = value; }
		}

        public ThreadResponse(ImapResponse response) : base(response)
        {
            this.ResultType = ResultType.Uids;
        }

		public List<MessageThread> GetThreads()
		{
			ResponseLine answer = this.GetLastData(ResponseKeyword.Create(Strings.Get(@"4DuJLKab6Eac3LYCtV+CRw==")));
			if (answer == null) return new List<MessageThread>();

			return this.ParseThreads(new ItemParser(answer).Parse());
		}

		List<MessageThread> ParseThreads(List<TokenPart> items)
		{
			List<MessageThread> threads = new List<MessageThread>();
			if (items.Count == 0) return threads;

			// Works on a copy so that removing the leading number does not change the caller's
			// list.
			List<TokenPart> children = new List<TokenPart>(items);
			// A leading number starts a chain: it becomes one thread, and everything after it
			// becomes that thread's children. For a group holding 2, 3, (4) and (5), thread 2 has
			// child 3, and thread 3 has children 4 and 5.
			if (children[0].IsNumber)
			{
				var thread = new MessageThread();

				string number = children[0].GetString();
				this.SetNumber(thread, long.Parse(number, System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
				threads.Add(thread);
				children.RemoveAt(0);
				thread.Children.AddRange(this.ParseThreads(children));

				return threads;
			}

			// Without a leading number, each item is a parenthesised group that becomes its own
			// thread.
			foreach (TokenPart item in items)
			{
				threads.Add(this.ParseThread(item));
			}
			return threads;
		}

        MessageThread ParseThread(TokenPart group)
        {
            var thread = new MessageThread();

            List<TokenPart> children = new List<TokenPart>(group.GetParts());
			if (children[0].IsNumber)
			{
				string number = children[0].GetString();
				this.SetNumber(thread, long.Parse(number, System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
				children.RemoveAt(0);
			}

			thread.Children.AddRange(this.ParseThreads(children));
            return thread;
        }

		void SetNumber(MessageThread thread, long number)
		{
			switch (this.ResultType)
			{
				case ResultType.Uids :
					thread.UID = number;
					return;
				case ResultType.Numbers :
					thread.MessageNumber = number;
					return;
				default:
					throw new System.ArgumentOutOfRangeException();
			}
		}
	}
}
