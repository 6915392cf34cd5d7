namespace Limilabs.Mail.Headers;

class MediaValuesHandler(int maximumLengthStart, int maximumLength)
{
    public string Merge(string text)
    {
        var sb = new System.Text.StringBuilder(text.Length * 2);
        var start = 0;
        var position = 0;

        while (true)
        {
            //Find next space or tab
            position = text.IndexOfAny([' ', '\t'], position);

            //Not found - break
            if (position == -1)
                break;

            //Find next space or tab
            var nextPosition = text.IndexOfAny([' ', '\t'], position + 1);

            //Not found means last word
            if (nextPosition == -1)
                nextPosition = text.Length;

            var ms = sb.Length == 0 ? maximumLengthStart : (maximumLength - 1);

            //New length would be bigger than maximum length:
            //Write whole line and fold
            if ((nextPosition - start) > ms)
            {
                sb.Append(text.Substring(start, position - start));
                sb.Append(HeaderSeparator.Multi2);
                sb.Append(text[position]);

                position++;
                start = position;
            }
            else
            {
                position++;
            }
        }

        sb.Append(text.Substring(start));

        return sb.ToString();
    }
}
