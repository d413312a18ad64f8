/*
 * Keeps a list of named data folders and saves it to a UTF-8 text file, one "name<TAB>path" line
 * per folder. Read and Write convert between that file and the in-memory list. The lookup methods
 * search the same list by path or name and return positions in it. Selection is a flag on each
 * item, and the selection methods keep at most one item flagged.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;


namespace Ralvanex.NextScreen
{
	public class DataFolderList
	{
		public const string DefaultFileName = "datafolderlist.cfg";
		/// <summary>
		/// Indices returned by the lookup and selection methods are positions in this list, in file
		/// order or the order items were added.
		/// </summary>
		private List<FolderItem> items;

		public List<FolderItem> Items
		{
			get { return items; }
			set { items = value; }
		}

		private string filePath = string.Empty;

		public string FilePath
		{
			get { return filePath; }
			set { filePath = value; }
		}



		public DataFolderList()
		{
			// With the default constructor the file sits in the program's startup folder.
			filePath = Path.Combine(Application.StartupPath, DefaultFileName);
			items = new List<FolderItem>();
		}

		public DataFolderList(string filePath)
		{
			this.filePath = filePath;
			items = new List<FolderItem>();
		}

		public void Read()
		{
			// A missing file is not an error: the list is left exactly as it was.
			if (File.Exists(filePath) == false)
			{
				//ファイルが存在しないため処理を終了する。
				return;
			}

			StreamReader sr = null;

			try
			{
				sr = new StreamReader(filePath, System.Text.Encoding.UTF8);
				// Read adds to whatever is already in the list; it does not clear it first.
				while (sr.Peek() >= 0)
				{
					string line = sr.ReadLine();
					string[] columns = line.Split('\t');
					FolderItem folderItem = new FolderItem();
					// A line with no tab gives a one-element array, so this index throws; the
					// exception is wrapped and rethrown, and items read before that line stay in
					// the list.
					folderItem.Name = columns[0];
					folderItem.Path = columns[1];
					// Lines with an empty name or path, or with a folder that does not exist now,
					// are dropped silently, so the next Write no longer saves them.
					if (folderItem.Name != string.Empty && folderItem.Path != string.Empty && Directory.Exists(folderItem.Path) == true)
					{
						this.items.Add(folderItem);
					}
				}
			}
			catch (Exception e)
			{
				throw new Exception("ファイルの書き込みに失敗しました。", e);
			}
			finally
			{
				if (sr != null)
				{
					try
					{
						sr.Close();
					}
					catch
					{
					}
				}
			}
		}

		public void Write()
		{
			StreamWriter sw = null;
			try
			{
				// Passing false overwrites the whole file. Each item is written in the same
				// tab-separated form that Read expects.
				sw = new StreamWriter(filePath, false, System.Text.Encoding.UTF8);
				foreach (FolderItem fi in this.items)
				{
					string line = fi.Name + "\t" + fi.Path;
					sw.WriteLine(line);
				}
				sw.Flush();
			}
			catch (Exception e)
			{
				throw new Exception("ファイルへの書き込みに失敗しました。", e);
			}
			finally
			{
				if (sw != null)
				{
					try
					{
						sw.Close();
					}
					catch
					{
					}
				}
			}
		}

		public int GetIndexMatchPath(string path)
		{
			return this.GetIndexMatchPath(path, -1);
		}

		/// <summary>
		/// Names and paths are compared without regard to case. The excepted index is skipped so
		/// that an item being edited does not match itself; -1 skips nothing. For example, with
		/// items "A" and "b", searching for name "B" returns 1, but returns -1 when excepted is 1.
		/// </summary>
		public int GetIndexMatchPath(string path, int excepted)
		{
			int index = 0;
			foreach (FolderItem fi in this.items)
			{
				if (string.Compare(fi.Path, path, true) == 0 && index != excepted)
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		public int GetIndexMatchName(string name)
		{
			return this.GetIndexMatchName(name, -1);
		}

		public int GetIndexMatchName(string name, int excepted)
		{
			int index = 0;
			foreach (FolderItem fi in this.items)
			{
				if (string.Compare(fi.Name, name, true) == 0 && index != excepted)
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		//すべてのアイテムの選択を解除します。
		public void ClearAllSelected()
		{
			if (this.items.Count < 1)
			{
				return;
			}
			for(int i = 0; i < this.items.Count; i++)
			{
				this.items[i].Selected = false;
			}
		}

		//アイテムを選択状態にします。
		public void SetSelected(int index)
		{
			if (this.items.Count < 1)
			{
				return;
			}

			for(int i = 0; i < this.items.Count; i++)
			{
				if (i == index)
				{
					this.items[i].Selected = true;
				}
				else
				{
					this.items[i].Selected = false;
				}
			}
		}

		//選択されているアイテムのインデックスを返します。
		//見つからなければ -1 を返します。
		public int GetSelectedIndex()
		{
			if (this.items.Count < 1)
			{
				return -1;
			}

			for(int i = 0; i < this.items.Count; i++)
			{
				if (this.items[i].Selected == true)
				{
					return i;
				}
			}
			return -1;
		}



		public class FolderItem : IComparable
		{
			private string name = string.Empty;

			public string Name
			{
				get { return name; }
				set { name = value; }
			}

			private string path = string.Empty;

			public string Path
			{
				get { return path; }
				set { path = value; }
			}

			private bool selected;

			public bool Selected
			{
				get { return selected; }
				set { selected = value; }
			}


			#region IComparable メンバ

			/// <summary>
			/// Items are ordered by Name using a case-sensitive, culture-aware compare, which
			/// List.Sort uses; an argument that is not a FolderItem makes the cast throw.
			/// </summary>
			public int CompareTo(object obj)
			{
				FolderItem target = (FolderItem)obj;
				return string.Compare(this.name, target.name);
			}

			#endregion
		}//class;,
	}//class;,
}//namespace;
