/*
 * Highlight marker that destroys itself as soon as the selected hex changes or the selection
 * leaves land.
 */
using UnityEngine;

public class HQHighlighter : MonoBehaviour
{
	private int x = -1;
	private int y = -1;

	/// <summary>
	/// Captures the selection that was current when the marker was spawned.
	/// </summary>
	private void Awake()
	{
		x = Selector.X;
		y = Selector.Y;
	}

	private void Update()
	{
		if (Selector.X != x || Selector.Y != y || !(Selector.OnLand))
		{
			Destroy(gameObject);
		}
	}
}
