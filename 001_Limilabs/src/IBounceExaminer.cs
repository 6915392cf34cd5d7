/*
 * Declares one method that maps a mail to a list of bounce results.
 */
using System.Collections.Generic;

internal interface IBounceExaminer
{
    List<Limilabs.Mail.Tools.BounceResult> Examine(Limilabs.Mail.IMail mail);
}
