namespace Limilabs.Client
{
    /// <summary>
    /// Handler for transfers.
    /// </summary>
    public delegate void ProgressHandler(object sender, ProgressEventArgs e);
}
