/*
 * Enums for a popup's type, its character and a small popup's alignment, each numbered from zero.
 */
using UnityEngine;

public enum PopupCharacter
{
	Bard,
	Wizard,
	ElfArcher,
	KingSkeleton,
	SkeletonMinion,
	TrollBoss
}
public enum PopupType
{
	None,
	System,
	LargeCharacter,
	SmallCharacter
}
	
public enum SmallPopupAlignment
{
	Top,
	Center,
	Bottom	
}
