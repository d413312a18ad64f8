/*
 * Tests DataFolderList, a list of named folders kept in a text file with one name, a tab and a
 * path per line. The cases check that a write and read drops folders that no longer exist and the
 * empty-named item, and that a line without a tab aborts reading. They also cover case-insensitive
 * lookups by name and path with an index to skip, and single selection.
 */
using System;
using System.IO;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class DataFolderListTests
	{
		private static DataFolderList.FolderItem Item(string name, string path)
		{
			DataFolderList.FolderItem item = new DataFolderList.FolderItem();
			item.Name = name;
			item.Path = path;
			return item;
		}

		[Fact]
		public void ListRoundTripsAndDropsGoneFolders()
		{
			using (TempDir dir = new TempDir())
			{
				string first = Directory.CreateDirectory(Path.Combine(dir.Path, "first")).FullName;
				string gone = Directory.CreateDirectory(Path.Combine(dir.Path, "gone")).FullName;
				string file = Path.Combine(dir.Path, DataFolderList.DefaultFileName);
				DataFolderList list = new DataFolderList(file);
				list.Items.Add(Item("First", first));
				list.Items.Add(Item("Gone", gone));
				list.Items.Add(Item("", first));
				list.Write();
				Directory.Delete(gone);

				DataFolderList read = new DataFolderList(file);
				read.Read();
				DataFolderList.FolderItem item = Assert.Single(read.Items);
				Assert.Equal("First", item.Name);
				Assert.Equal(first, item.Path);
			}
		}

		[Fact]
		public void LineWithoutTabThrowsKeepingEarlierItems()
		{
			using (TempDir dir = new TempDir())
			{
				DataFolderList list = new DataFolderList(dir.File("list.cfg", "data\t" + dir.Path + "\nbroken line\nlater\t" + dir.Path + "\n"));
				// The IndexOutOfRangeException from the missing tab comes wrapped in Exception;
				// the item before the bad line stays, and the one after is never read.
				Exception e = Assert.Throws<Exception>(() => list.Read());
				Assert.IsType<IndexOutOfRangeException>(e.InnerException);
				Assert.Equal("data", Assert.Single(list.Items).Name);
			}
		}

		[Fact]
		public void LookUpsIgnoreCaseAndSkipExcepted()
		{
			DataFolderList list = new DataFolderList("unused.cfg");
			list.Items.Add(Item("Main", "/data/main"));
			list.Items.Add(Item("Sub", "/DATA/sub"));
			Assert.Equal(1, list.GetIndexMatchName("SUB"));
			// The second argument is an index to skip, so excluding the only match gives -1.
			Assert.Equal(-1, list.GetIndexMatchName("sub", 1));
			Assert.Equal(1, list.GetIndexMatchPath("/data/SUB"));
			Assert.Equal(0, list.GetIndexMatchPath("/data/main", 1));
			Assert.Equal(-1, list.GetIndexMatchPath("/data/other"));
		}

		[Fact]
		public void SelectingOneClearsTheOthers()
		{
			DataFolderList list = new DataFolderList("unused.cfg");
			Assert.Equal(-1, list.GetSelectedIndex());
			list.Items.Add(Item("a", "/a"));
			list.Items.Add(Item("b", "/b"));
			// Selecting one item clears the other; with none selected the index is -1.
			list.SetSelected(0);
			list.SetSelected(1);
			Assert.Equal(1, list.GetSelectedIndex());
			Assert.False(list.Items[0].Selected);
			list.ClearAllSelected();
			Assert.Equal(-1, list.GetSelectedIndex());
		}
	}
}
