/*
 * Defines one static list of twenty boolean flags, beginning with three false entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class AdsPattern
{
	public static List<bool> LOOPED_PATTERN = new List<bool> { false, false, false, true, false, true, false, true, false, true, false, true, true, true, true, true, true, true, true, true };
}
