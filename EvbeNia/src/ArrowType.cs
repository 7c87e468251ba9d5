/// <summary>
/// The weapons the player fires and the missiles enemies throw. The values index the per-type
/// tables in BaArrowManager and BaArrowRechargeFsm, so new values go at the end.
/// </summary>
public enum ArrowType
{
	BasicArrows = 0,
	FlameArrows,
	FrostArrows,
	LightningArrows,
	PoisonArrows,
	ExplosiveArrows,
	SeekerArrows,
	VolleyOfArrows,
	Catapult,
	InfernalSkull,
}
