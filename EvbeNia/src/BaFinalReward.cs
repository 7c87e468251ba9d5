/// <summary>
/// Returns one shared array of eighteen reward IDs; callers get the array itself, not a copy.
/// </summary>
public class BaFinalReward
{
	private static int[] generalList = new int[18]
	{
		884,
		885,
		886,
		887,
		851,
		859,
		875,
		863,
		867,
		871,
		855,
		847,
		880,
		881,
		882,
		892,
		893,
		883
	};

	public static int[] GetFinalRewardList()
	{
		return generalList;
	}
}
