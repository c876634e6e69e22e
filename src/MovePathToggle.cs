/*
 * Shows or hides the move path layer objects, each of which starts hidden. On and Off set a shared
 * flag. Every instance applies it in Update until the shared counter passes MapManager.Count.
 */
using UnityEngine;

public class MovePathToggle : MonoBehaviour
{
	private static bool mapToggle = false;

	private static bool go;
	private static int mapCount;

	private Renderer rend;

	private void Awake()
	{
		rend = GetComponent<Renderer>();
		rend.enabled = false;
	}

	private void Update()
	{
		if (go)
		{
			rend.enabled = mapToggle;
			// The counter is shared, so it rises once per instance per frame.
			mapCount++;
		}
		if (mapCount > MapManager.Count)
		{
			go = false;
		}
	}

	public static void On()
	{
		mapToggle = true;
		go = true;
		mapCount = 0;
	}

	public static void Off()
	{
		mapToggle = false;
		go = true;
		mapCount = 0;
	}

	public static bool IsOn()
	{
		return mapToggle;
	}

}
