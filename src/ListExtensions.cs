using System.Collections.Generic;

public static class ListExtensions {
	/// <summary>
	/// Shuffles the list in place (Fisher-Yates).
	/// </summary>
	public static void Shuffle<T> (this List<T> list) {
		for (int n = list.Count - 1; n > 0; n--) {
			int k = UnityEngine.Random.Range (0, n + 1);
			T item = list[k];
			list[k] = list[n];
			list[n] = item;
		}
	}
}
