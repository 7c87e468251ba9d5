/// <summary>
/// Defines the level data as static BaStageInfo objects, each built from a display name, a float
/// that starts at 5 and falls to 3.25 in later stages, a role-to-enemy-type table and an array of
/// formations. The public stageOrder array lists twenty-five of these stages in play order, and
/// TotalChaosStage is exposed on its own. DebugStage stays outside stageOrder. All values come from
/// static field initializers, which run top to bottom before any static field of the class is first
/// read, so each stage object exists before stageOrder stores its reference. Names come from
/// BaGameStrings keys of the form StageInfoString:N, except for the chaos stage, which uses a
/// literal.
/// </summary>
public class BaStageList
{
	/// <summary>
	/// Because this is a const, its 5f is compiled into any site that reads it. It equals the float
	/// that StageOne to StageFour and stages twenty-one to twenty-five pass to BaStageInfo.
	/// </summary>
	private const float DefaultSpawnDelay = 5f;

	/// <summary>
	/// This stage is public and not in stageOrder, so only code that names it directly reaches it.
	/// Its fourteen roles include every BaNewEnemyType used in this file exactly once. Juggernaut,
	/// Artillery, Buffer, Sneak and Payload each appear twice, paired with different enemy types.
	/// Its name is a literal and does not go through BaGameStrings.
	/// </summary>
	public static BaStageInfo TotalChaosStage = new BaStageInfo("Chaos Level ---- [DEBUG ONLY]", 5f, new BaRole[14]
	{
		new BaRole(BaEnemyRoles.Juggernaut, BaNewEnemyType.VikingSkeleton),
		new BaRole(BaEnemyRoles.Juggernaut, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.HammerSkeleton),
		new BaRole(BaEnemyRoles.Minion, BaNewEnemyType.PygmySkeleton),
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.ShieldSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.ArcherSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.InfernalSkeleton),
		new BaRole(BaEnemyRoles.Buffer, BaNewEnemyType.WhiteMageSkeleton),
		new BaRole(BaEnemyRoles.Buffer, BaNewEnemyType.BlackMageSkeleton),
		new BaRole(BaEnemyRoles.Sneak, BaNewEnemyType.AssassinSkeleton),
		new BaRole(BaEnemyRoles.Sneak, BaNewEnemyType.MinerSkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.ExplosiveSkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.AthleteSkeleton),
		new BaRole(BaEnemyRoles.Elite, BaNewEnemyType.TrollBoss)
	}, new BaEnemyFormation[12]
	{
		BaFormationList.ThreeJuggernauts,
		BaFormationList.OneBuffer,
		BaFormationList.OneShieldOneBuffer,
		BaFormationList.OneSoldier,
		BaFormationList.ThreeMinions,
		BaFormationList.TwoArtillery,
		BaFormationList.TwoArtillery,
		BaFormationList.TwoSneaks,
		BaFormationList.TwoSneaks,
		BaFormationList.TwoPayloadsWide,
		BaFormationList.TwoPayloadsWide,
		BaFormationList.OneElite
	});

	/// <summary>
	/// This stage is private and absent from stageOrder. Its single BaRole maps Soldier to
	/// ShieldSkeleton, an enemy type that the numbered stages use only in the Shield role.
	/// </summary>
	private static BaStageInfo DebugStage = new BaStageInfo(BaGameStrings.GetString("StageInfoString:0"), 5f, new BaRole[1]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.ShieldSkeleton)
	}, new BaEnemyFormation[1]
	{
		BaFormationList.OneSoldier
	});

	/// <summary>
	/// StageOne sits at index 0 of stageOrder. Each stage name is fetched once, when the static
	/// initializer runs, so the stored string is whatever GetString returned at that moment. This
	/// stage has one role and three formation entries, and TwoSoldiers fills two of those three
	/// elements.
	/// </summary>
	private static BaStageInfo StageOne = new BaStageInfo(BaGameStrings.GetString("StageInfoString:1"), 5f, new BaRole[1]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.HammerSkeleton)
	}, new BaEnemyFormation[3]
	{
		BaFormationList.OneSoldier,
		BaFormationList.TwoSoldiers,
		BaFormationList.TwoSoldiers
	});

	/// <summary>
	/// StageTwo adds Artillery as ArcherSkeleton. By name, each of its four formations asks only
	/// for Soldier and Artillery, the two roles this table maps.
	/// </summary>
	private static BaStageInfo StageTwo = new BaStageInfo(BaGameStrings.GetString("StageInfoString:2"), 5f, new BaRole[2]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.HammerSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.ArcherSkeleton)
	}, new BaEnemyFormation[4]
	{
		BaFormationList.TwoSoldiers,
		BaFormationList.OneSoldier,
		BaFormationList.OneArtillery,
		BaFormationList.OneSoldierOneArtillery
	});

	/// <summary>
	/// StageThree brings in Payload mapped to AthleteSkeleton. AthleteSkeleton later fills Soldier
	/// in StageSeven and StageTwentyOne, so an enemy type's part comes from each stage's table, not
	/// from the type itself.
	/// </summary>
	private static BaStageInfo StageThree = new BaStageInfo(BaGameStrings.GetString("StageInfoString:3"), 5f, new BaRole[3]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.HammerSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.ArcherSkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.AthleteSkeleton)
	}, new BaEnemyFormation[4]
	{
		BaFormationList.OnePayload,
		BaFormationList.OneSoldierOnePayload,
		BaFormationList.TwoSoldiers,
		BaFormationList.TwoSoldiersOneArtillery
	});

	/// <summary>
	/// StageFour adds Minion as PygmySkeleton, and FiveMinions takes two of the five formation
	/// slots.
	/// </summary>
	private static BaStageInfo StageFour = new BaStageInfo(BaGameStrings.GetString("StageInfoString:4"), 5f, new BaRole[4]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.HammerSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.ArcherSkeleton),
		new BaRole(BaEnemyRoles.Minion, BaNewEnemyType.PygmySkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.AthleteSkeleton)
	}, new BaEnemyFormation[5]
	{
		BaFormationList.FiveMinions,
		BaFormationList.FiveMinions,
		BaFormationList.OneArtillery,
		BaFormationList.OneSoldierOnePayload,
		BaFormationList.TwoSoldiers
	});

	/// <summary>
	/// StageFive is the first stage whose float drops below 5, to 4.25. It brings Shield in as
	/// KnightSkeleton, a type that later stages also use for Soldier and Juggernaut.
	/// </summary>
	private static BaStageInfo StageFive = new BaStageInfo(BaGameStrings.GetString("StageInfoString:5"), 4.25f, new BaRole[5]
	{
		new BaRole(BaEnemyRoles.Minion, BaNewEnemyType.PygmySkeleton),
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.HammerSkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.AthleteSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.ArcherSkeleton),
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.KnightSkeleton)
	}, new BaEnemyFormation[5]
	{
		BaFormationList.SevenMinions,
		BaFormationList.FiveMinions,
		BaFormationList.OneShieldOneArtillery,
		BaFormationList.TwoSoldiersOneArtillery,
		BaFormationList.TwoPayloadRush
	});

	/// <summary>
	/// StageSix introduces Sneak as MinerSkeleton, and OneSneak appears twice among its six
	/// formations.
	/// </summary>
	private static BaStageInfo StageSix = new BaStageInfo(BaGameStrings.GetString("StageInfoString:6"), 4.25f, new BaRole[5]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.HammerSkeleton),
		new BaRole(BaEnemyRoles.Minion, BaNewEnemyType.PygmySkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.AthleteSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.ArcherSkeleton),
		new BaRole(BaEnemyRoles.Sneak, BaNewEnemyType.MinerSkeleton)
	}, new BaEnemyFormation[6]
	{
		BaFormationList.ThreeSoldiers,
		BaFormationList.TwoPayloadsWide,
		BaFormationList.OneSneak,
		BaFormationList.TwoSoldiersOneArtillery,
		BaFormationList.OneSneak,
		BaFormationList.FiveMinions
	});

	/// <summary>
	/// Here the float falls to 4. Soldier maps to AthleteSkeleton instead of HammerSkeleton, and
	/// Payload moves from AthleteSkeleton to ExplosiveSkeleton, so no role in this stage uses
	/// HammerSkeleton.
	/// </summary>
	private static BaStageInfo StageSeven = new BaStageInfo(BaGameStrings.GetString("StageInfoString:7"), 4f, new BaRole[5]
	{
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.AthleteSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.ArcherSkeleton),
		new BaRole(BaEnemyRoles.Sneak, BaNewEnemyType.MinerSkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.ExplosiveSkeleton)
	}, new BaEnemyFormation[5]
	{
		BaFormationList.ThreeSoldiers,
		BaFormationList.OneShieldTwoArtillery,
		BaFormationList.OnePayload,
		BaFormationList.OnePayloadOneArtillery,
		BaFormationList.OneShieldTwoSneaks
	});

	/// <summary>
	/// StageEight has the same five roles as StageSeven, except that Soldier goes back to
	/// HammerSkeleton. Three of its six formations have OneShield in their names.
	/// </summary>
	private static BaStageInfo StageEight = new BaStageInfo(BaGameStrings.GetString("StageInfoString:8"), 4f, new BaRole[5]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.HammerSkeleton),
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.ArcherSkeleton),
		new BaRole(BaEnemyRoles.Sneak, BaNewEnemyType.MinerSkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.ExplosiveSkeleton)
	}, new BaEnemyFormation[6]
	{
		BaFormationList.OneShieldTwoSoldiers,
		BaFormationList.ThreeSoldiers,
		BaFormationList.OneShieldTwoArtillery,
		BaFormationList.OneSneak,
		BaFormationList.OneShieldTwoSneaks,
		BaFormationList.OnePayloadOneArtillery
	});

	/// <summary>
	/// StageNine maps the Juggernaut role for the first time, filled by KnightSkeleton, and is the
	/// first to use AssassinSkeleton, as Sneak. OneSneak and OneJuggernautTwoArtillery each take
	/// two of the six slots.
	/// </summary>
	private static BaStageInfo StageNine = new BaStageInfo(BaGameStrings.GetString("StageInfoString:9"), 4f, new BaRole[4]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.HammerSkeleton),
		new BaRole(BaEnemyRoles.Juggernaut, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Sneak, BaNewEnemyType.AssassinSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.ArcherSkeleton)
	}, new BaEnemyFormation[6]
	{
		BaFormationList.ThreeSoldiers,
		BaFormationList.OneJuggernautTwoSoldiers,
		BaFormationList.OneSneak,
		BaFormationList.OneSneak,
		BaFormationList.OneJuggernautTwoArtillery,
		BaFormationList.OneJuggernautTwoArtillery
	});

	/// <summary>
	/// Juggernaut changes to VikingSkeleton and Sneak goes back to MinerSkeleton.
	/// OneJuggernautTwoSoldiers is listed twice, so it fills two of the five entries.
	/// </summary>
	private static BaStageInfo StageTen = new BaStageInfo(BaGameStrings.GetString("StageInfoString:10"), 4f, new BaRole[4]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.HammerSkeleton),
		new BaRole(BaEnemyRoles.Juggernaut, BaNewEnemyType.VikingSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.ArcherSkeleton),
		new BaRole(BaEnemyRoles.Sneak, BaNewEnemyType.MinerSkeleton)
	}, new BaEnemyFormation[5]
	{
		BaFormationList.OneJuggernautTwoSoldiers,
		BaFormationList.OneJuggernautTwoSoldiers,
		BaFormationList.OneSneak,
		BaFormationList.TwoSneaks,
		BaFormationList.OneJuggernautTwoArtillery
	});

	/// <summary>
	/// The float drops to 3.75. StageEleven maps Buffer for the first time, as WhiteMageSkeleton.
	/// With six roles for seven formations, it has the largest table among the numbered stages so
	/// far.
	/// </summary>
	private static BaStageInfo StageEleven = new BaStageInfo(BaGameStrings.GetString("StageInfoString:11"), 3.75f, new BaRole[6]
	{
		new BaRole(BaEnemyRoles.Buffer, BaNewEnemyType.WhiteMageSkeleton),
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.HammerSkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.ExplosiveSkeleton),
		new BaRole(BaEnemyRoles.Sneak, BaNewEnemyType.AssassinSkeleton),
		new BaRole(BaEnemyRoles.Juggernaut, BaNewEnemyType.VikingSkeleton)
	}, new BaEnemyFormation[7]
	{
		BaFormationList.TwoJuggernauts,
		BaFormationList.BufferEscort,
		BaFormationList.TwoPayloadsTwoSneaks,
		BaFormationList.OneShieldOnePayload,
		BaFormationList.FourPayloadRush,
		BaFormationList.ThreeSoldiers,
		BaFormationList.TwoSneaks
	});

	/// <summary>
	/// From StageTwelve on, Soldier often maps to KnightSkeleton, and Shield here uses
	/// ShieldSkeleton. TwoArtillery is listed twice among the five formations.
	/// </summary>
	private static BaStageInfo StageTwelve = new BaStageInfo(BaGameStrings.GetString("StageInfoString:12"), 3.75f, new BaRole[3]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.ArcherSkeleton),
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.ShieldSkeleton)
	}, new BaEnemyFormation[5]
	{
		BaFormationList.OneSoldierOneArtillery,
		BaFormationList.TwoArtillery,
		BaFormationList.TwoArtillery,
		BaFormationList.ArtilleryEscort,
		BaFormationList.OneShieldOneArtillery
	});

	/// <summary>
	/// The float is 3.5 here. TwoSoldiersOneJuggernaut is a different BaFormationList member from
	/// the OneJuggernautTwoSoldiers used in StageNine and StageTen, and it fills two of the five
	/// slots.
	/// </summary>
	private static BaStageInfo StageThirteen = new BaStageInfo(BaGameStrings.GetString("StageInfoString:13"), 3.5f, new BaRole[5]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.ArcherSkeleton),
		new BaRole(BaEnemyRoles.Buffer, BaNewEnemyType.WhiteMageSkeleton),
		new BaRole(BaEnemyRoles.Juggernaut, BaNewEnemyType.VikingSkeleton),
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.ShieldSkeleton)
	}, new BaEnemyFormation[5]
	{
		BaFormationList.TwoSoldiersOneJuggernaut,
		BaFormationList.TwoSoldiersOneJuggernaut,
		BaFormationList.ArtilleryEscort,
		BaFormationList.OneShieldOneBuffer,
		BaFormationList.OneShieldTwoArtillery
	});

	/// <summary>
	/// Artillery is filled by InfernalSkeleton rather than ArcherSkeleton. OneShieldTwoSoldiers and
	/// OneShieldTwoArtillery each take two of the five slots.
	/// </summary>
	private static BaStageInfo StageFourteen = new BaStageInfo(BaGameStrings.GetString("StageInfoString:14"), 3.5f, new BaRole[3]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.ShieldSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.InfernalSkeleton)
	}, new BaEnemyFormation[5]
	{
		BaFormationList.OneSoldierOneArtillery,
		BaFormationList.OneShieldTwoSoldiers,
		BaFormationList.OneShieldTwoSoldiers,
		BaFormationList.OneShieldTwoArtillery,
		BaFormationList.OneShieldTwoArtillery
	});

	/// <summary>
	/// StageFifteen repeats StageFourteen's roles, formations and 3.5 float entry for entry, but it
	/// is a separate BaStageInfo object. Editing one initializer leaves the other unchanged.
	/// </summary>
	private static BaStageInfo StageFifteen = new BaStageInfo(BaGameStrings.GetString("StageInfoString:14"), 3.5f, new BaRole[3]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.ShieldSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.InfernalSkeleton)
	}, new BaEnemyFormation[5]
	{
		BaFormationList.OneSoldierOneArtillery,
		BaFormationList.OneShieldTwoSoldiers,
		BaFormationList.OneShieldTwoSoldiers,
		BaFormationList.OneShieldTwoArtillery,
		BaFormationList.OneShieldTwoArtillery
	});

	/// <summary>
	/// KnightSkeleton fills both Juggernaut and Shield, and TwoJuggernauts takes three of the five
	/// formation slots.
	/// </summary>
	private static BaStageInfo StageSixteen = new BaStageInfo(BaGameStrings.GetString("StageInfoString:16"), 3.5f, new BaRole[3]
	{
		new BaRole(BaEnemyRoles.Minion, BaNewEnemyType.PygmySkeleton),
		new BaRole(BaEnemyRoles.Juggernaut, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.KnightSkeleton)
	}, new BaEnemyFormation[5]
	{
		BaFormationList.SevenMinions,
		BaFormationList.OneShieldThreeMinions,
		BaFormationList.TwoJuggernauts,
		BaFormationList.TwoJuggernauts,
		BaFormationList.TwoJuggernauts
	});

	/// <summary>
	/// The float is 3.25, the lowest value in the file, and stages seventeen to twenty share it.
	/// Only Soldier and Artillery are mapped, across six formations.
	/// </summary>
	private static BaStageInfo StageSeventeen = new BaStageInfo(BaGameStrings.GetString("StageInfoString:17"), 3.25f, new BaRole[2]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.ArcherSkeleton)
	}, new BaEnemyFormation[6]
	{
		BaFormationList.ThreeSoldiers,
		BaFormationList.TwoSoldiers,
		BaFormationList.TwoSoldiersOneArtillery,
		BaFormationList.TwoSoldierTwoArtillery,
		BaFormationList.TwoArtillery,
		BaFormationList.OneSoldierOneArtillery
	});

	/// <summary>
	/// BlackMageSkeleton takes the Buffer role. TwoPayloadsWide and OneShieldOnePayload are each
	/// listed twice among the six entries.
	/// </summary>
	private static BaStageInfo StageEighteen = new BaStageInfo(BaGameStrings.GetString("StageInfoString:18"), 3.25f, new BaRole[3]
	{
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.AthleteSkeleton),
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Buffer, BaNewEnemyType.BlackMageSkeleton)
	}, new BaEnemyFormation[6]
	{
		BaFormationList.BufferEscort,
		BaFormationList.TwoPayloadsWide,
		BaFormationList.TwoPayloadsWide,
		BaFormationList.OneShieldOnePayload,
		BaFormationList.OneShieldOnePayload,
		BaFormationList.OneShieldOneBuffer
	});

	/// <summary>
	/// StageNineteen uses the same three role pairs as StageEighteen, in a different order. Five of
	/// its six formations have Payload in their names: TwoPayloadsWide three times and
	/// TwoPayloadRush twice.
	/// </summary>
	private static BaStageInfo StageNineteen = new BaStageInfo(BaGameStrings.GetString("StageInfoString:19"), 3.25f, new BaRole[3]
	{
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Buffer, BaNewEnemyType.BlackMageSkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.AthleteSkeleton)
	}, new BaEnemyFormation[6]
	{
		BaFormationList.TwoPayloadsWide,
		BaFormationList.TwoPayloadsWide,
		BaFormationList.TwoPayloadsWide,
		BaFormationList.TwoPayloadRush,
		BaFormationList.TwoPayloadRush,
		BaFormationList.OneShieldOneBuffer
	});

	/// <summary>
	/// TrollBoss enters as the Elite role, matched by OneElite as the last formation. Of the
	/// numbered stages, only this one and StageTwentyFive map Elite.
	/// </summary>
	private static BaStageInfo StageTwenty = new BaStageInfo(BaGameStrings.GetString("StageInfoString:20"), 3.25f, new BaRole[5]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.ArcherSkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.AthleteSkeleton),
		new BaRole(BaEnemyRoles.Buffer, BaNewEnemyType.BlackMageSkeleton),
		new BaRole(BaEnemyRoles.Elite, BaNewEnemyType.TrollBoss)
	}, new BaEnemyFormation[6]
	{
		BaFormationList.TwoSoldierTwoArtillery,
		BaFormationList.TwoSoldierTwoArtillery,
		BaFormationList.TwoPayloadRush,
		BaFormationList.TwoPayloadsTwoArtillery,
		BaFormationList.OneBuffer,
		BaFormationList.OneElite
	});

	/// <summary>
	/// The float goes back to 5 and stays there through StageTwentyFive. Soldier is AthleteSkeleton
	/// again. The first six formations come in pairs, and OneBuffer closes the list.
	/// </summary>
	private static BaStageInfo StageTwentyOne = new BaStageInfo(BaGameStrings.GetString("StageInfoString:21"), 5f, new BaRole[4]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.AthleteSkeleton),
		new BaRole(BaEnemyRoles.Artillery, BaNewEnemyType.ArcherSkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.ExplosiveSkeleton),
		new BaRole(BaEnemyRoles.Buffer, BaNewEnemyType.BlackMageSkeleton)
	}, new BaEnemyFormation[7]
	{
		BaFormationList.ThreeSoldiers,
		BaFormationList.ThreeSoldiers,
		BaFormationList.TwoPayloadRush,
		BaFormationList.TwoPayloadRush,
		BaFormationList.TwoPayloadsTwoArtillery,
		BaFormationList.TwoPayloadsTwoArtillery,
		BaFormationList.OneBuffer
	});

	/// <summary>
	/// KnightSkeleton backs Soldier, Juggernaut and Shield at once, so one enemy type fills three
	/// roles in the same table.
	/// </summary>
	private static BaStageInfo StageTwentyTwo = new BaStageInfo(BaGameStrings.GetString("StageInfoString:22"), 5f, new BaRole[5]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Juggernaut, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.ExplosiveSkeleton),
		new BaRole(BaEnemyRoles.Buffer, BaNewEnemyType.WhiteMageSkeleton)
	}, new BaEnemyFormation[5]
	{
		BaFormationList.ThreeSoldiers,
		BaFormationList.TwoPayloadRush,
		BaFormationList.OneShieldOnePayload,
		BaFormationList.OneJuggernautOneBuffer,
		BaFormationList.BufferEscort
	});

	/// <summary>
	/// StageTwentyThree has the same roles, float and formations as StageTwentyTwo; only the
	/// BaGameStrings key differs.
	/// </summary>
	private static BaStageInfo StageTwentyThree = new BaStageInfo(BaGameStrings.GetString("StageInfoString:23"), 5f, new BaRole[5]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Juggernaut, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.ExplosiveSkeleton),
		new BaRole(BaEnemyRoles.Buffer, BaNewEnemyType.WhiteMageSkeleton)
	}, new BaEnemyFormation[5]
	{
		BaFormationList.ThreeSoldiers,
		BaFormationList.TwoPayloadRush,
		BaFormationList.OneShieldOnePayload,
		BaFormationList.OneJuggernautOneBuffer,
		BaFormationList.BufferEscort
	});

	/// <summary>
	/// StageTwentyFour again repeats StageTwentyTwo's data under its own key.
	/// </summary>
	private static BaStageInfo StageTwentyFour = new BaStageInfo(BaGameStrings.GetString("StageInfoString:24"), 5f, new BaRole[5]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Juggernaut, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.ExplosiveSkeleton),
		new BaRole(BaEnemyRoles.Buffer, BaNewEnemyType.WhiteMageSkeleton)
	}, new BaEnemyFormation[5]
	{
		BaFormationList.ThreeSoldiers,
		BaFormationList.TwoPayloadRush,
		BaFormationList.OneShieldOnePayload,
		BaFormationList.OneJuggernautOneBuffer,
		BaFormationList.BufferEscort
	});

	/// <summary>
	/// StageTwentyFive is StageTwentyTwo's data plus Elite as TrollBoss and a sixth formation,
	/// OneElite, at the end.
	/// </summary>
	private static BaStageInfo StageTwentyFive = new BaStageInfo(BaGameStrings.GetString("StageInfoString:25"), 5f, new BaRole[6]
	{
		new BaRole(BaEnemyRoles.Soldier, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Juggernaut, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Shield, BaNewEnemyType.KnightSkeleton),
		new BaRole(BaEnemyRoles.Payload, BaNewEnemyType.ExplosiveSkeleton),
		new BaRole(BaEnemyRoles.Buffer, BaNewEnemyType.WhiteMageSkeleton),
		new BaRole(BaEnemyRoles.Elite, BaNewEnemyType.TrollBoss)
	}, new BaEnemyFormation[6]
	{
		BaFormationList.ThreeSoldiers,
		BaFormationList.TwoPayloadRush,
		BaFormationList.OneShieldOnePayload,
		BaFormationList.OneJuggernautOneBuffer,
		BaFormationList.BufferEscort,
		BaFormationList.OneElite
	});

	/// <summary>
	/// Index i holds stage i+1, so StageOne is at 0 and StageTwentyFive is at 24; DebugStage and
	/// TotalChaosStage are not included. This initializer must stay below the stage fields, because
	/// static initializers run top to bottom, and placed earlier it would store null for every
	/// stage not yet built. The field is public and not readonly, so any caller can replace single
	/// entries or the whole array.
	/// </summary>
	public static BaStageInfo[] stageOrder = new BaStageInfo[25]
	{
		StageOne,
		StageTwo,
		StageThree,
		StageFour,
		StageFive,
		StageSix,
		StageSeven,
		StageEight,
		StageNine,
		StageTen,
		StageEleven,
		StageTwelve,
		StageThirteen,
		StageFourteen,
		StageFifteen,
		StageSixteen,
		StageSeventeen,
		StageEighteen,
		StageNineteen,
		StageTwenty,
		StageTwentyOne,
		StageTwentyTwo,
		StageTwentyThree,
		StageTwentyFour,
		StageTwentyFive
	};
}
