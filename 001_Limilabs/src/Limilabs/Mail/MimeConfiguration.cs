/*
 * Bundles boolean switches for MIME processing with a nested S/MIME settings object, all held as
 * settable properties.
 */
namespace Limilabs.Mail;

[___0__(120)]
public class MimeConfiguration
{
    public bool ProcessTnefAutomatically { get; set; }

    public bool ProcessUueAutomatically { get; set; }

    public bool RemoveInlinedUue { get; set; }

    public bool ProcessBinHexAutomatically { get; set; }

    public bool ProcessAppleAutomatically { get; set; }

    public bool ExtractRfc822Automatically { get; set; }

    public bool CopyHeadersOnRfc822Extraction { get; set; }

    public SMIMEConfiguration SMIMEConfiguration { get; set; }

    /// <summary>
    /// Every flag is set to true here except RemoveInlinedUue, which keeps its default of false.
    /// </summary>
    public MimeConfiguration()
    {
        ProcessTnefAutomatically = true;
        ProcessUueAutomatically = true;
        ProcessBinHexAutomatically = true;
        ProcessAppleAutomatically = true;
        ExtractRfc822Automatically = true;
        CopyHeadersOnRfc822Extraction = true;

        // A fresh instance gets a non-null S/MIME object, but the public setter can still replace
        // it with null.
        SMIMEConfiguration = new SMIMEConfiguration();
    }
}
