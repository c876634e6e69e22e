/*
 * Removes its game object once moveOrderTurn differs from the turn recorded in Awake.
 */
using UnityEngine;

public class ContestedHex : MonoBehaviour {

	int currentTurn;

	public ContestedHex ()
	{

	}

	void Awake()
	{
		currentTurn = Game.M.moveOrderTurn;
	}

	void Update()
	{
		if (currentTurn != Game.M.moveOrderTurn)
		{
			Destroy(gameObject);
		}
	}
}
