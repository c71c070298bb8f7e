/*
 * Keeps weighting tables for gacha presentation effects in one place: one table per gacha kind
 * (point, money, ticket) and per minimum rarity, all held as public static fields with no methods.
 * In every table, each of the first three rows sums to 100, which matches PROGRESS_NUM of 3. The
 * rows after those hold small values that do not sum to 100, such as 1 and 0.5.
 */
#pragma warning disable 109


/// <summary>
/// Each table's column count equals the rarity number in its field name, so RARE3 tables have three
/// columns and RARE5 tables have five. POINTGASHA_RARE2 has five rows; every other table has four.
/// The money and ticket tables hold zeros in their first two or three columns, so all weight sits
/// in the later ones. For example, the second row of TICKETGASHA_RARE5 splits 50 and 50 between its
/// last two columns.
/// </summary>
public class GashaEffectDef
{
	//レアリティ演出の傾向調整により、ステータスを外部化させる
	//レアリティ２～５
	public static int PROGRESS_NUM = 3;
	//レアリティ２以上の部室ガシャ演出分
	public static float[, ]POINTGASHA_RARE2_EFFECT_TREE = new float[, ] {
		{50.0f,	50.0f	},
		{30.0f,	70.0f	},
		{20.0f,	80.0f	},
		{1.0f,	0.0f	},
		{0.5f,	0.0f	}
	};
	//レアリティ３以上の部室ガシャ演出分
	public static float[, ]POINTGASHA_RARE3_EFFECT_TREE = new float[, ] {
		{30.0f,	30.0f,	40.0f	},
		{20.0f,	30.0f,	50.0f	},
		{5.0f,	25.0f,	70.0f	},
		{1.0f,	0.5f,	 0.0f	}
	};
	//レアリティ４以上の部室ガシャ演出分
	public static float[, ]POINTGASHA_RARE4_EFFECT_TREE = new float[, ] {
		{10.0f,	20.0f,	30.0f,	40.0f},
		{5.0f,	15.0f,	25.0f,	55.0f},
		{0.0f,	5.0f,	35.0f,	60.0f},
		{0.5f,	0.5f,	1.0f,	0.0f}
	};
	//レアリティ５以上の部室ガシャ演出分
	public static float[, ]POINTGASHA_RARE5_EFFECT_TREE = new float[, ] {
		{10.0f,	20.0f,	30.0f,	40.0f,	0.0f},
		{5.0f,	15.0f,	25.0f,	40.0f,	15.0f},
		{0.0f,	5.0f,	15.0f,	30.0f,	50.0f},
		{1.0f,	1.0f,	1.0f,	3.0f,	0.0f}
	};
	//===================================================
	//レアリティ３以上の彼女ガシャ演出分
	public static float[, ]MONEYGASHA_RARE3_EFFECT_TREE = new float[, ] {
		{0.0f,	0.0f,	100.0f},
		{0.0f,	0.0f,	100.0f},
		{0.0f,	0.0f,	100.0f},
		{0.0f,	0.0f,	0.0f}
	};
	//レアリティ４以上の彼女ガシャ演出分
	public static float[, ]MONEYGASHA_RARE4_EFFECT_TREE = new float[, ] {
		{0.0f,	0.0f,	50.0f,	50.0f},
		{0.0f,	0.0f,	30.0f,	70.0f},
		{0.0f,	0.0f,	20.0f,	80.0f},
		{0.0f,	0.0f,	1.0f,	0.0f}
	};
	//レアリティ５以上の彼女ガシャ演出分
	public static float[, ]MONEYGASHA_RARE5_EFFECT_TREE = new float[, ] {
		{0.0f,	0.0f,	40.0f,	60.0f,	0.0f},
		{0.0f,	0.0f,	20.0f,	30.0f,	50.0f},
		{0.0f,	0.0f,	5.0f,	25.0f,	70.0f},
		{0.0f,	0.0f,	1.0f,	0.5f,	0.0f}
	};
	//===================================================
	//レアリティ４以上の委員長ガシャ演出分
	public static float[, ]TICKETGASHA_RARE4_EFFECT_TREE = new float[, ] {
		{0.0f,	0.0f,	0.0f,	100.0f},
		{0.0f,	0.0f,	0.0f,	100.0f},
		{0.0f,	0.0f,	0.0f,	100.0f},
		{0.0f,	0.0f,	0.0f,	0.0f}
	};
	//レアリティ５以上の委員長ガシャ演出分
	public static float[, ]TICKETGASHA_RARE5_EFFECT_TREE = new float[, ] {
		{0.0f,	0.0f,	0.0f,	100.0f,	0.0f},
		{0.0f,	0.0f,	0.0f,	50.0f,	50.0f},
		{0.0f,	0.0f,	0.0f,	10.0f,	90.0f},
		{0.0f,	0.0f,	0.0f,	1.0f,	0.0f}
	};
	//===================================================
}
