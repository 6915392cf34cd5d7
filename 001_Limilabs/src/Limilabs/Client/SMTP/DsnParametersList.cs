/*
 * A list of command parameters that renders itself as the tail of an SMTP command line.
 */
using System.Collections.Generic;
using System.Text;

namespace Limilabs.Client.SMTP
{
    class DsnParametersList : List<DsnParameter>
    {
        public DsnParametersList()
        {
        }

        public DsnParametersList(List<DsnParameter> parameters)
            : base(parameters)
        {
        }

        public string BuildParameters()
        {
            var output = new StringBuilder();
            // Every item gets a leading space, so an empty list yields an empty string and the
            // result can be appended straight after the command.
            ForEach(x => output.Append(" " + x.BuildParameter()));
            return output.ToString();
        }
    }
}
