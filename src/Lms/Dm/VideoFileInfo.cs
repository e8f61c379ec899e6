/*
 * Video file duration, total size and downloaded size as 64-bit integers.
 */
namespace Lms.Dm{
    public struct VideoFileInfo{
        public long duration;
        public long totalSize;
        public long downloadedSize;
    }
}
