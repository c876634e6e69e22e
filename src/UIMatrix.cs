/*
 * Sets GUI.matrix to a uniform scale for immediate-mode GUI drawing: SetGameMenu uses
 * Options.MatrixScaler, SetMainMenu picks a scale from the screen width, and Clear restores the
 * identity.
 */
using UnityEngine;

public class UIMatrix
{
	public void SetGameMenu()
	{
		Vector3 s = new Vector3(Options.MatrixScaler, Options.MatrixScaler, 1f);
		Quaternion q = Quaternion.identity;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, q, s);
	}

	/// <summary>
	/// A width of 3840 gives 1.5, 1280 gives 0.75, and anything from 1300 to 3000 gives 1.
	/// </summary>
	public float SetMainMenu()
	{
		float result = 1f;
		if (Screen.width > 3000)
		{
			result = 1.5f;
		}
		else if (Screen.width < 1300)
		{
			result = 0.75f;
		}
		Vector3 s = new Vector3(result, result, 1f);
		Quaternion q = Quaternion.identity;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, q, s);
		return result;
	}

	public void Clear()
	{
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
	}
}
