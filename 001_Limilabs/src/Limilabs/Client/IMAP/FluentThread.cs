/*
 * Builds and runs a UID THREAD command. The caller fills SupportedMethods, picks one method with
 * SetThreadMethod and sets a criterion with Where. GetThreadsAsync then sends the command through
 * the Imap client and reads the threads from the reply as UIDs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Builds a UID THREAD command (RFC 5256): a method the server supports and a criterion; the
    /// threads come back with UIDs.
    /// </summary>
    public class FluentThread
    {
        private readonly Imap _imap;
        private ThreadMethod _method;
        private ICriterion _criterion;

        internal FluentThread(Imap imap)
        {
            _imap = imap;
        }

        /// <summary>
        /// The methods the server lists.
        /// </summary>
        public List<ThreadMethod> SupportedMethods { get; } = new List<ThreadMethod>();

        public void SetThreadMethod(ThreadMethod method)
        {
            Guard.NotNull(method, nameof(method));
            // A method missing from SupportedMethods is refused, so the list must be filled before
            // a method is chosen.
            if (!SupportedMethods.Contains(method))
                throw new ArgumentException("The server does not support the thread method " + method.Name + ".", nameof(method));
            _method = method;
        }

        public FluentThread Where(ICriterion criterion)
        {
            // Returns this so calls can chain; a later call replaces the criterion.
            _criterion = criterion;
            return this;
        }

        public async Task<List<MessageThread>> GetThreadsAsync(CancellationToken cancel = default)
        {
            if (_criterion == null)
                throw new Exception("You cannot execute a thread without criterion.");

            // For example, REFERENCES with an ASCII criterion gives "UID THREAD REFERENCES
            // US-ASCII ", followed by the rendered criterion.
            ImapCommand command = _imap.Command("UID THREAD " + _method.Name + (_criterion.IsASCII() ? " US-ASCII " : " UTF-8 "));
            _criterion.Render(command);
            ImapResponse response = await _imap.ExecuteCommandAsync(command, true, cancel);
            // UID THREAD lists UIDs, not message numbers, so the reply is read with
            // ResultType.Uids.
            return new ThreadResponse(response) { ResultType = ResultType.Uids }.GetThreads();
        }
    }
}
