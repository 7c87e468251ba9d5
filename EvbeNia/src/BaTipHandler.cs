using System.Collections.Generic;

/// <summary>
/// Picks the loading screen's text: the story message of the coming stage when it has one,
/// otherwise a random tip. The texts themselves are held by BaGameStrings.
/// </summary>
public static class BaTipHandler
{
	/// <summary>
	/// The tips are "TipDialog:Body0" to "TipDialog:Body7".
	/// </summary>
	const int TIP_COUNT = 8;

	static Dictionary<int, PopupCharacter> storySpeakers;

	/// <summary>
	/// Keyed by the 1-based stage number of the "StoryMessage:Stage" keys; only these stages have
	/// a story message, and each is said by the character given here.
	/// </summary>
	static BaTipHandler()
	{
		storySpeakers = new Dictionary<int, PopupCharacter>();
		storySpeakers.Add(1, PopupCharacter.ElfArcher);
		storySpeakers.Add(2, PopupCharacter.ElfArcher);
		storySpeakers.Add(3, PopupCharacter.Wizard);
		storySpeakers.Add(8, PopupCharacter.KingSkeleton);
		storySpeakers.Add(14, PopupCharacter.KingSkeleton);
		storySpeakers.Add(15, PopupCharacter.ElfArcher);
	}

	/// <summary>
	/// The index is 0-based, so stage 1 is index 0. A stage without a story message gets a random
	/// tip, so no lookup reaches the missing-string path of BaGameStrings.
	/// </summary>
	public static BaTip GetStoryMessage(int stageIndex)
	{
		PopupCharacter speaker;
		if (storySpeakers.TryGetValue(stageIndex + 1, out speaker))
		{
			return new BaTip(BaGameStrings.GetString("StoryMessage:Stage" + (stageIndex + 1)), speaker);
		}
		return GetRandomTip();
	}

	public static BaTip GetRandomTip()
	{
		// RandomInt includes its upper bound.
		int tip = EvbeNia.LgBaseClass.RandomInt(0, TIP_COUNT - 1);
		return new BaTip(BaGameStrings.GetString("TipDialog:Body" + tip), PopupCharacter.ElfArcher);
	}
}
