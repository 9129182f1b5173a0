/*
 * Shuffles any IList in place, using one Random shared by every call.
 */
using System.Collections.Generic;

namespace PelmeNix.Extensions
{
	public static class ListExtensions
	{
		private static readonly System.Random _randomizer = new System.Random();

		/// <summary>Shuffles the list in place (Fisher-Yates).</summary>
		public static void Shuffle<T>(this IList<T> list)
		{
			for (var i = list.Count - 1; i > 0; i--)
			{
				// j ranges over 0..i, so an element may keep its place.
				var j = _randomizer.Next(i + 1);
				(list[i], list[j]) = (list[j], list[i]);
			}
		}
	}
}
