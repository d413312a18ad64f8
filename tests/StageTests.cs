using Ralvanex.NextScreen.NextScreenAuthor;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class StageTests
	{
		[Fact]
		public void EachContentCarriesOnlyItsOwnParameters()
		{
			using (TempDir dir = new TempDir())
			{
				string stage = dir.File("stage.xml",
					"<NextScreen><stage width='640' height='480'><contents><screen id='0'>" +
					"<object uri='a.wmv' type='movie'><Param Name='loop' Value='1'/></object>" +
					"<object uri='b.jpg' type='image'/>" +
					"</screen></contents></stage></NextScreen>");
				ContentObject content = new ContentObject();
				Assert.True(content.GetFromXml(stage, "0"));

				Assert.True(content.MoveToNext());
				Assert.Equal("a.wmv", content.uri);
				Assert.Equal("loop", content.parameters[0].Name);
				Assert.Equal("1", content.parameters[0].Value);

				Assert.True(content.MoveToNext());
				Assert.Equal("b.jpg", content.uri);
				Assert.Null(content.parameters);
			}
		}
	}
}
