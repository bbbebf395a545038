namespace GALRALIX.CADCAM.Setup.Enums
{
    /// <summary>
    /// Why the setup cannot go on; the error dialog shows the text for it.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// First member and thus the default value: nothing stops the setup.
        /// </summary>
        NoError,
        FreeSpaceError,
        RequestError,
        ConnectionError
    }
}
