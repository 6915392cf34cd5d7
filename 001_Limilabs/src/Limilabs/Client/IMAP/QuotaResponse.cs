/*
 * Turns each quota data line into a Quota by parsing its text; GetQuota returns the first of these
 * and so needs at least one such line.
 */
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    class QuotaResponse : UntaggedResponse
    {
        public QuotaResponse(ImapResponse response) : base(response)
        {
        }

		public Quota GetQuota()
		{
			return this.GetQuotas()[0];
		}

		public List<Quota> GetQuotas()
		{
			List<Quota> quotas = new List<Quota>();

			List<ResponseLine> responses = this.GetData(ResponseKeyword.Create(Strings.Get(@"2LPGPEiCtHuPUHufNfXyHA==")));
			foreach (ResponseLine item in responses)
			{
				quotas.Add(Quota.Parse(item.ToString()));
			}
			return quotas;
		}
    }
}
