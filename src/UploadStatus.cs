/*
 * Upload progress states, starting from none, plus a copying state.
 */
namespace Ralvanex.NextScreen
{
    public enum UploadStatus
    {
        none,
        uploadready,
        uploadstart,
        uploadding,
        uploadend,
        uploadabort,
        copying
    }
}
