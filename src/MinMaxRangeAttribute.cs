using UnityEngine;

/// <summary>
/// Inspector attribute for a Vector2 that holds a min and a max between these limits.
/// </summary>
public class MinMaxRangeAttribute : PropertyAttribute {
	public float minLimit;
	public float maxLimit;

	public MinMaxRangeAttribute (float minLimit, float maxLimit) {
		this.minLimit = minLimit;
		this.maxLimit = maxLimit;
	}
}
