/*
 * Builds a lookup from key strings to NextScreenDefine.Grades. GetKeys starts a fresh dictionary,
 * then GetMltKeys adds its array as MultiChannel and GetStdKeys adds its array as Standard, in
 * that order.
 */
using System.Collections.Generic;

namespace Ralvanex.NextScreen
{
	class AuthorKeys
	{
		static void GetMltKeys(ref Dictionary<string, NextScreenDefine.Grades> keys)
		{
			string[] SPMKEYS = new string[]
            {
            };
			if (keys == null) keys = new Dictionary<string, NextScreenDefine.Grades>();
			foreach (string key in SPMKEYS)
			{
				keys.Add(key, NextScreenDefine.Grades.MultiChannel);
			}
		}
		static void GetStdKeys(ref Dictionary<string, NextScreenDefine.Grades> keys)
		{
			string[] SPSKEYS = new string[]
            {
            };
			if (keys == null) keys = new Dictionary<string, NextScreenDefine.Grades>();
			foreach (string key in SPSKEYS)
			{
				keys.Add(key, NextScreenDefine.Grades.Standard);
			}
		}
		/// <summary>
		/// Dictionary.Add throws ArgumentException on a repeated key, so a string listed twice in
		/// one array, or in both arrays, makes GetKeys fail.
		/// </summary>
		internal static void GetKeys(out Dictionary<string, NextScreenDefine.Grades> keys)
		{
			keys = new Dictionary<string, NextScreenDefine.Grades>();
			GetMltKeys(ref keys);
			GetStdKeys(ref keys);
		}

	}
}
