namespace FSRadio
{
    /// <summary>
    /// The newest release as the server reports it. Url is the full installer and Size its bytes;
    /// UpdateUrl, when given with an UpdateSize, is the smaller update to use instead.
    /// InitialCheck is set locally: true for the check at start-up.
    /// </summary>
    public class AppVersion
    {
        public string Version { get; set; }
        public string Hash { get; set; }
        public bool Required { get; set; }
        public string Url { get; set; }
        public long Size { get; set; }
        public string UpdateUrl { get; set; }
        public long UpdateSize { get; set; }
        public string ReleaseNotes { get; set; }
        public bool InitialCheck { get; set; }
    }

    /// <summary>
    /// Progress of an update: bytes downloaded, or files unpacked, of Size.
    /// </summary>
    public class UpdateProgress
    {
        public UpdateMode Mode { get; set; }
        public long Current { get; set; }
        public long Size { get; set; }
    }
}
