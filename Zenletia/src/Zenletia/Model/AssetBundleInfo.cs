namespace Zenletia.Model
{
    /// <summary>
    /// An asset bundle to download.
    /// </summary>
    public class AssetBundleInfo
    {
        public string bundleName { get; set; }

        /// <summary>
        /// Units the bundle counts for in the download progress.
        /// </summary>
        public int progressSplitCount { get; set; }

        /// <summary>
        /// File to fetch under the download base URL; a name ending in ".zip" is unpacked.
        /// </summary>
        public string fileName { get; set; }

        /// <summary>
        /// Version of the bundle; a downloaded copy with another hash is expired.
        /// </summary>
        public string hash { get; set; }

        /// <summary>
        /// Expected file length in bytes.
        /// </summary>
        public long size { get; set; }
    }
}
