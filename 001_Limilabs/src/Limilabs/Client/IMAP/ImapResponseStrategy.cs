using System;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP
{
    internal class ImapResponseStrategy
    {
        private readonly Imap imap;

        /// <summary>
        /// Creates a new strategy instance.
        /// </summary>
        /// <param name="imap">The underlying <see cref="Limilabs.Client.IMAP.Imap"/> instance.</param>
        public ImapResponseStrategy(Imap imap)
        {
            this.imap = imap;
        }

        /// <summary>
        /// Iterates over a list of functions and returns the result of the first to complete successfully.
        /// </summary>
        /// <typeparam name="T">The common result type of all functions.</typeparam>
        /// <param name="strategies">The list of strategies to try.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when <paramref name="strategies" /> is null.</exception>
        /// <exception cref="System.ArgumentException">Thrown when <paramref name="strategies" /> is empty.</exception>
        /// <exception cref="Limilabs.Client.IMAP.ImapResponseException">Thrown when all strategies fail with an <see cref="Limilabs.Client.IMAP.ImapResponseStatus.Negative"/> (NO) or <see cref="Limilabs.Client.IMAP.ImapResponseStatus.Error"/> (BAD) status.</exception>
        public T Try<T>(params Func<Imap, T>[] strategies)
        {
            Guard.NotNull(strategies, "strategies");
            Guard.IsFalse(strategies.Length == 0, "Jg0a4ODkPjlovLCTz5nv7TNUcUALqo5bb6ogreh0ILQ=");

            ImapResponseException error = null;
            foreach (var strategy in strategies)
            {
                try
                {
                    return strategy(this.imap);
                }
                catch (ImapResponseException e)
                {
                    if (e.Response.Status == ImapResponseStatus.Negative || e.Response.Status == ImapResponseStatus.Error)
                        error = e;
                    else
                        throw;
                }
            }

            throw error;
        }

        public async Task<T> TryAsync<T>(params Func<Imap, Task<T>>[] strategies)
        {
            Guard.NotNull(strategies, "strategies");
            Guard.IsFalse(strategies.Length == 0, "strategies must not be empty.");

            ImapResponseException error = null;
            foreach (var strategy in strategies)
            {
                try
                {
                    return await strategy(this.imap);
                }
                catch (ImapResponseException e)
                {
                    if (e.Response.Status == ImapResponseStatus.Negative || e.Response.Status == ImapResponseStatus.Error)
                        error = e;
                    else
                        throw;
                }
            }

            throw error;
        }
    }
}
