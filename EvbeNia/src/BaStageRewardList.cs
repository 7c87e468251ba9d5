/// <summary>
/// Builds reward pools as BaStageRewards objects, each wrapping an array of integer item IDs, and
/// lists them in stageOrder. Base pools hold four consecutive IDs, while Mix pools join two base
/// pools' IDs into eight. All are static initializers, so every pool exists before stageOrder,
/// declared last, reads them.
/// </summary>
public class BaStageRewardList
{
	/// <summary>
	/// Each base pool is one run of four consecutive IDs, from 844-847 up to 888-891, and no two
	/// base pools share an ID.
	/// </summary>
	private static BaStageRewards Tankards = new BaStageRewards(new int[4] { 884, 885, 886, 887 });

	private static BaStageRewards Baubles = new BaStageRewards(new int[4] { 848, 849, 850, 851 });

	private static BaStageRewards MusicBoxes = new BaStageRewards(new int[4] { 872, 873, 874, 875 });

	private static BaStageRewards Statuettes = new BaStageRewards(new int[4] { 864, 865, 866, 867 });

	private static BaStageRewards Paintings = new BaStageRewards(new int[4] { 860, 861, 862, 863 });

	private static BaStageRewards Tapestries = new BaStageRewards(new int[4] { 868, 869, 870, 871 });

	private static BaStageRewards Books = new BaStageRewards(new int[4] { 856, 857, 858, 859 });

	private static BaStageRewards Rings = new BaStageRewards(new int[4] { 852, 853, 854, 855 });

	private static BaStageRewards Sceptres = new BaStageRewards(new int[4] { 844, 845, 846, 847 });

	private static BaStageRewards Instruments = new BaStageRewards(new int[4] { 888, 889, 890, 891 });

	private static BaStageRewards RoyalStuff = new BaStageRewards(new int[4] { 880, 881, 882, 883 });

	/// <summary>
	/// A Mix pool holds the IDs of two base pools in sequence; for example, MixBaublesMusicboxes is
	/// 848-851 followed by 872-875. Mix pools are built from new literal arrays, not from the base
	/// pool objects.
	/// </summary>
	private static BaStageRewards MixBaublesMusicboxes = new BaStageRewards(new int[8] { 848, 849, 850, 851, 872, 873, 874, 875 });

	private static BaStageRewards MixBaublesStatuettes = new BaStageRewards(new int[8] { 848, 849, 850, 851, 864, 865, 866, 867 });

	private static BaStageRewards MixBaublesPaintings = new BaStageRewards(new int[8] { 848, 849, 850, 851, 860, 861, 862, 863 });

	private static BaStageRewards MixBaublesBooks = new BaStageRewards(new int[8] { 848, 849, 850, 851, 856, 857, 858, 859 });

	private static BaStageRewards MixBaublesTapestries = new BaStageRewards(new int[8] { 848, 849, 850, 851, 868, 869, 870, 871 });

	private static BaStageRewards MixBaublesRings = new BaStageRewards(new int[8] { 848, 849, 850, 851, 852, 853, 854, 855 });

	private static BaStageRewards MixBooksTapestries = new BaStageRewards(new int[8] { 856, 857, 858, 859, 868, 869, 870, 871 });

	private static BaStageRewards MixPaintingsTapestries = new BaStageRewards(new int[8] { 860, 861, 862, 863, 868, 869, 870, 871 });

	private static BaStageRewards MixPaintingsBooks = new BaStageRewards(new int[8] { 860, 861, 862, 863, 856, 857, 858, 859 });

	private static BaStageRewards MixMusicBoxesStatuettes = new BaStageRewards(new int[8] { 872, 873, 874, 875, 864, 865, 866, 867 });

	private static BaStageRewards MixRingsSceptres = new BaStageRewards(new int[8] { 844, 845, 846, 847, 852, 853, 854, 855 });

	private static BaStageRewards MixStatuettesPaintings = new BaStageRewards(new int[8] { 864, 865, 866, 867, 860, 861, 862, 863 });

	private static BaStageRewards MixStatuettesTapestries = new BaStageRewards(new int[8] { 864, 865, 866, 867, 868, 869, 870, 871 });

	private static BaStageRewards MixRoyalStuffRings = new BaStageRewards(new int[8] { 880, 881, 882, 883, 852, 853, 854, 855 });

	private static BaStageRewards MixMusicBoxesInstruments = new BaStageRewards(new int[8] { 872, 873, 874, 875, 888, 889, 890, 891 });

	private static BaStageRewards MixRoyalStuffSceptres = new BaStageRewards(new int[8] { 880, 881, 882, 883, 844, 845, 846, 847 });

	/// <summary>
	/// This array has twenty-six entries, one more than BaStageList.stageOrder. Indexes 0 and 1
	/// both refer to the Tankards object, so those two slots share one BaStageRewards instance.
	/// Base pools fill indexes 2 to 9 and mixes start at 10, with RoyalStuff at 15 and Instruments
	/// at 20 as the only later base pools.
	/// </summary>
	public static BaStageRewards[] stageOrder = new BaStageRewards[26]
	{
		Tankards,
		Tankards,
		Baubles,
		MusicBoxes,
		Statuettes,
		Paintings,
		Tapestries,
		Books,
		Rings,
		Sceptres,
		MixBaublesMusicboxes,
		MixBaublesStatuettes,
		MixBaublesPaintings,
		MixBaublesTapestries,
		MixBaublesBooks,
		RoyalStuff,
		MixBaublesRings,
		MixBooksTapestries,
		MixPaintingsTapestries,
		MixPaintingsBooks,
		Instruments,
		MixMusicBoxesStatuettes,
		MixStatuettesPaintings,
		MixStatuettesTapestries,
		MixRingsSceptres,
		MixRoyalStuffRings
	};
}
