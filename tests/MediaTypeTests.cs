/*
 * Checks that the media type and screen type follow the file extension without regard to case; an
 * empty name counts as telop and an unrecognised extension gives none.
 */
using Ralvanex.NextScreen.NextScreenAuthor;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class MediaTypeTests
	{
		[Theory]
		[InlineData("clip.WMV", "movie", "multi")]
		[InlineData("photo.Jpeg", "image", "multi")]
		[InlineData("anim.swf", "flash", "multi")]
		[InlineData("page.HTM", "web", "multi")]
		[InlineData("news.txt", "telop", "telop")]
		[InlineData("", "telop", "telop")]
		[InlineData("readme.doc", "none", "none")]
		public void TypesFollowTheExtension(string file, string mediaType, string screenType)
		{
			Assert.Equal(mediaType, NsExtension.GetMediaType(file));
			Assert.Equal(screenType, NsExtension.GetScreenType(file));
		}
	}
}
