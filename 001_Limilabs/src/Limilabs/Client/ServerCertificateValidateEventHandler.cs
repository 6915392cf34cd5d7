namespace Limilabs.Client
{
    /// <summary>
    /// Server certificate validate event delegate.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Eventargs.</param>
    public delegate void ServerCertificateValidateEventHandler(object sender, ServerCertificateValidateEventArgs e);
}
