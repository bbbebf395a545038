namespace CodeMeter.InternalApi
{
  /// <summary>
  /// This enumeration type specifies the update mode for CmRemoteUpdate.
  /// </summary>
  internal enum RemoteUpdateMode
  {
    /// <summary>
    /// Numbering starts at 1, so default(RemoteUpdateMode) names no mode.
    /// </summary>
    IniFile = 1,
    MemoryString = 2,
  }
}
