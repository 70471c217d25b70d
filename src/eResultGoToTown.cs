/*
 * Destinations after a result run from Town at 0 to Item at 7.
 */
using UnityEngine;

public enum eResultGoToTown
{
	Town = 0,
	Normal,
	Retry,
	NextStage,
	Shop,
	Summon,
	Character,
	Item
}
