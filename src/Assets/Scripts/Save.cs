/// <summary>
/// Save record written as JSON by GameHandler; a new save starts at level 1.
/// </summary>
[System.Serializable]
public class Data
{
	public int squareShifts;
	public int rectangleShifts;
	public int triangleShifts;
	public int circleShifts;
	public int level = 1;
}
