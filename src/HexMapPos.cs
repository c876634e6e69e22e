using System;

// Centre of a map hex in world units: flat-topped hexes one unit wide, odd columns half a row up.
[Serializable]
public class HexMapPos
{
	public float xPosition;
	public float yPosition;

	private const float columnSpacing = 0.75f;
	private const float rowSpacing = 0.8660254f;

	public void InitMap(int x, int y)
	{
		xPosition = x * columnSpacing;
		yPosition = y * rowSpacing + (x % 2 == 1 ? rowSpacing * 0.5f : 0f);
	}
}
