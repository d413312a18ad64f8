/*
 * Names four copy modes; ChannelInfoSerializable starts with Normal.
 */
namespace Ralvanex.NextScreen.NextScreenAuthor
{
    public enum CopyType
    {
        Normal, Week, Month, Year
    }
}
