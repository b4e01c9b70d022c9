/*
 * Provides case-insensitive, culture-invariant name ordering for three kinds of input: untyped
 * Lift objects, plain strings and hierarchical items.
 */
using System;
using serverModelLib.Model;
using System.IO.Ports;
using System.Collections;
using System.Collections.Generic;
using SharedStrings;
using System.Globalization;

namespace ServerViewModelLib
{
	public class LiftNameComparer : IComparer
	{
		/// <summary>
		/// Both arguments are cast to Lift, so the comparison relies on each being a Lift.
		/// </summary>
		public int Compare(object x, object y)
		{
			var xl = x as Lift;
			var yl = y as Lift;

			int result = String.Compare(xl.Name, yl.Name, true, CultureInfo.InvariantCulture);
			return result;
		}
	}

	public class LiftNameComparerGenericString : IComparer<string>
	{
		public int Compare(string x, string y)
		{
			int result = String.Compare(x, y, true, CultureInfo.InvariantCulture);
			return result;
		}
	}

	public class LiftNameComparerGenericIHierarchicalItem : IComparer<IHierarchicalItem>
	{
		public int Compare(IHierarchicalItem x, IHierarchicalItem y)
		{
			int result = String.Compare(x.Name, y.Name, true, CultureInfo.InvariantCulture);
			return result;
		}
	}
}
