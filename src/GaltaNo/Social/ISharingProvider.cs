/*
 * Sharing contract that shares either text with a url and an optional subject, or an image path.
 */
namespace GaltaNo.Social
{
    public interface ISharingProvider
    {
        void    Share(string shareText, string url, string subject = "");
        void    Share(string imagePath);
    }
}
