/*
 * Copies an ArrayList into a List<T>, casting each element; a wrongly typed element throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public static class ArrayListExtensions
{
	public static List<T> ToList<T>(this ArrayList arrayList)
	{
		var list = new List<T>(arrayList.Count);
		foreach (var item in arrayList)
			list.Add((T)item);
		return list;
	}
}
