/*
 * Builds the viewer keyword table that maps names to grades. The standard name list is empty, so
 * GetKeys returns an empty dictionary.
 */
using System.Collections.Generic;

using Ralvanex.NextScreen.NextScreenAuthor;

namespace Ralvanex.NextScreen {
	class ViewerKeys {
		//標準キーワード設定
		private static void GetStdKeys( ref Dictionary< string, NextScreenDefine.Grades > keys ) {
			string[] names = new string[ 0 ];
			if ( keys == null ) {
				keys = new Dictionary< string, NextScreenDefine.Grades >();
			}
			// Dictionary.Add throws ArgumentException on a duplicate name, so names added here
			// must be unique.
			foreach ( string nm in names ) {
				keys.Add( nm, NextScreenDefine.Grades.Standard );
			}
		}

		internal static void GetKeys( out Dictionary< string, NextScreenDefine.Grades > keys ) {
			keys = new Dictionary< string, NextScreenDefine.Grades >();
			//標準キーワード登録
			GetStdKeys( ref keys );
		}
	}
}
