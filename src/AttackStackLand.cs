using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The marker on a land unit that joins an attack (Combat.landAttackStack); it sits on Combat's
/// landAttackMarker prefab. Set gives the hex of the marker Combat instantiates next, and Remove
/// and Clear take markers off as Combat trims or empties the stack.
/// </summary>
public class AttackStackLand : MonoBehaviour
{
	private static Hex.MapXY next = Hex.Null;
	private static List<AttackStackLand> markers = new List<AttackStackLand>();
	private Hex.MapXY at;

	public static void Set(int x, int y)
	{
		next = Hex.ConvertMapXY(x, y);
	}

	public static void Remove(Hex.MapXY m)
	{
		for (int i = markers.Count - 1; i > -1; i--)
		{
			if (markers[i] == null || Hex.IsXYEqual(markers[i].at, m))
			{
				if (markers[i] != null)
				{
					Destroy(markers[i].gameObject);
				}
				markers.RemoveAt(i);
			}
		}
	}

	public static void Clear()
	{
		foreach (AttackStackLand marker in markers)
		{
			if (marker != null)
			{
				Destroy(marker.gameObject);
			}
		}
		markers.Clear();
	}

	private void Awake()
	{
		at = next;
		next = Hex.Null;
		markers.Add(this);
	}

	private void Update()
	{
		if (MenuMain.InMainMenu)
		{
			Destroy(gameObject);
		}
	}
}
