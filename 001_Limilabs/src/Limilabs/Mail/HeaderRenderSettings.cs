/*
 * Carries a read-only header render mode, which is set to ASCII at construction.
 */
namespace Limilabs.Mail;

class HeaderRenderSettings
{
    readonly Headers.HeaderRenderMode _mode;

    public Headers.HeaderRenderMode Mode => _mode;

    public HeaderRenderSettings()
    {
        _mode = Headers.HeaderRenderMode.ASCII;
    }
}
