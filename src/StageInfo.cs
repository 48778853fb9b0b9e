/// <summary>
/// Holds a plain pair of world and stage numbers, filled in by StageController.Awake.
/// </summary>
public class StageInfo
{
	public int WorldNo;
	public int StageNo;
}
