/*
 * Skill kinds, with NONE as the zero default.
 */
using System;

public class SkillDef
{
	public enum Type
	{
		NONE,
		PINCH_SERVE
	}
}
