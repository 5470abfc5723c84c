using System.Collections.Generic;

namespace Utils
{
	public static class ListExtensions
	{
		// Arrays use it too (a column's pieces).
		public static bool Empty<T>(this ICollection<T> items) {
			return items.Count == 0;
		}

		public static T Last<T>(this List<T> list) {
			return list[list.Count - 1];
		}

		/// <summary>
		/// Removes and returns the last item.
		/// </summary>
		public static T Pop<T>(this List<T> list) {
			T item = list.Last();
			list.RemoveAt(list.Count - 1);
			return item;
		}

		/// <summary>
		/// Removes and returns an item picked at random.
		/// </summary>
		public static T PopRand<T>(this List<T> list) {
			int index = UnityEngine.Random.Range(0, list.Count);
			T item = list[index];
			list.RemoveAt(index);
			return item;
		}
	}
}
