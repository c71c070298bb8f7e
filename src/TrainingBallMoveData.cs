/*
 * Static ball paths for each training menu type, in the same shape as the character action table:
 * each type maps to three lists, and index 0 is empty for every type. Each TrainingDef.ActionData
 * step takes, in order, a Vector2 point, a float, an int, another float, an optional array of
 * TrainingDef.SEData sound cues and two booleans. A sound cue pairs a SurfDef.SE value with a
 * float, and within one array those floats never decrease, as in SPIKE_A 0.4, SPIKE_B 0.5, SPIKE_C
 * 0.6. scratchMoveList holds one more four-step path outside the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only a container for the two static tables; it has no instance state.
/// </summary>
public class TrainingBallMoveData
{
		/// <summary>
		/// Matches the SERVE_RECEIVE path at index 2 point for point, except that its second step
		/// carries no sound cues where that one plays RECEIVE_A at 0.1 and RECEIVE_B at 0.2. Only
		/// its first step has a cue, TOSS_B with 0.8, and only that step sets the last boolean to
		/// true. The list is public, static and mutable, so a change made by one user is seen by
		/// all.
		/// </summary>
		public static List<TrainingDef.ActionData> scratchMoveList = new List<TrainingDef.ActionData> {
			new TrainingDef.ActionData (new Vector2 (-210f, 405f), 1f, 5, 0f, new TrainingDef.SEData[] { new TrainingDef.SEData (SurfDef.SE.TOSS_B, 0.8f) }, false, true),
			new TrainingDef.ActionData (new Vector2 (0f, -60f), 0.3f, 5, 20f, null, false, false),
			new TrainingDef.ActionData (new Vector2 (330f, 0f), 0.2f, 5, 20f, null, false, false),
			new TrainingDef.ActionData (new Vector2 (610f, -40f), 0.2f, 5, 20f, null, false, false)
		};

		/// <summary>
		/// For each type, index 1 and index 2 share their opening steps and differ near the end. In
		/// SERVE_RECEIVE, the last two points move from (10, 50) and (30, 80) to (330, 0) and (610,
		/// -40). In TOSS_SPIKE, the last two move from (252, -85) and (400, -800) to (100, -280)
		/// and (50, -800). In SPIKE_BLOCK, index 2 stays high at y 320, 380 and 320, and only index
		/// 1 sets the first boolean. In GENERAL_TRAINING, the last two x values change from -80 and
		/// -110 to -270 and -600.
		/// </summary>
		public static Dictionary<TrainingDef.TrainingMenuType, List<List<TrainingDef.ActionData>>> ballActionDataList = new Dictionary<TrainingDef.TrainingMenuType, List<List<TrainingDef.ActionData>>> {
			{
				TrainingDef.TrainingMenuType.SERVE_RECEIVE,
				new List<List<TrainingDef.ActionData>> {
					new List<TrainingDef.ActionData>(),
					new List<TrainingDef.ActionData> {
						new TrainingDef.ActionData(new Vector2(-210f, 405f), 1f, 5, 0f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.TOSS_B, 0.8f)}, false, true),
						new TrainingDef.ActionData(new Vector2(0f, -60f), 0.3f, 5, 20f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.RECEIVE_A, 0.1f), new TrainingDef.SEData(SurfDef.SE.RECEIVE_B, 0.2f)}, false, false),
						new TrainingDef.ActionData(new Vector2(10f, 50f), 1.25f, 5, -5f, null, false, false),
						new TrainingDef.ActionData(new Vector2(30f, 80f), 0.65f, 5, -2f, null, false, false)
					},
					new List<TrainingDef.ActionData> {
						new TrainingDef.ActionData(new Vector2(-210f, 405f), 1f, 5, 0f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.TOSS_B, 0.8f)}, false, true),
						new TrainingDef.ActionData(new Vector2(0f, -60f), 0.3f, 5, 20f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.RECEIVE_A, 0.1f), new TrainingDef.SEData(SurfDef.SE.RECEIVE_B, 0.2f)}, false, false),
						new TrainingDef.ActionData(new Vector2(330f, 0f), 0.2f, 5, 20f, null, false, false),
						new TrainingDef.ActionData(new Vector2(610f, -40f), 0.2f, 5, 20f, null, false, false)
					}
				}
			},
			{
				TrainingDef.TrainingMenuType.TOSS_SPIKE,
				new List<List<TrainingDef.ActionData>> {
					new List<TrainingDef.ActionData>(),
					new List<TrainingDef.ActionData> {
						new TrainingDef.ActionData(new Vector2(-500f, 380f), 0f, 3, 0f, null, false, false),
						new TrainingDef.ActionData(new Vector2(0.5f, 385f), 1f, 3, -10f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.TOSS_A, 0.8f), new TrainingDef.SEData(SurfDef.SE.TOSS_B, 1f)}, false, false),
						new TrainingDef.ActionData(new Vector2(150f, 390f), 0.85f, 3, -10f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.SPIKE_A, 0.4f), new TrainingDef.SEData(SurfDef.SE.SPIKE_B, 0.5f), new TrainingDef.SEData(SurfDef.SE.SPIKE_C, 0.6f)}, false, false),
						new TrainingDef.ActionData(new Vector2(252f, -85f), 0.1f, 3, -70f, null, false, false),
						new TrainingDef.ActionData(new Vector2(400f, -800f), 0.2f, 3, -70f, null, true, false)
					},
					new List<TrainingDef.ActionData> {
						new TrainingDef.ActionData(new Vector2(-500f, 380f), 0f, 3, 0f, null, false, false),
						new TrainingDef.ActionData(new Vector2(0.5f, 385f), 1f, 3, -10f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.TOSS_A, 0.8f), new TrainingDef.SEData(SurfDef.SE.TOSS_B, 1f)}, false, false),
						new TrainingDef.ActionData(new Vector2(150f, 390f), 0.85f, 3, -10f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.SPIKE_A, 0.4f), new TrainingDef.SEData(SurfDef.SE.SPIKE_B, 0.5f), new TrainingDef.SEData(SurfDef.SE.SPIKE_C, 0.6f)}, false, false),
						new TrainingDef.ActionData(new Vector2(100f, -280f), 0.14f, 3, -70f, null, false, false),
						new TrainingDef.ActionData(new Vector2(50f, -800f), 0.2f, 3, -70f, null, true, false)
					}
				}
			},
			{
				TrainingDef.TrainingMenuType.SPIKE_BLOCK,
				new List<List<TrainingDef.ActionData>> {
					new List<TrainingDef.ActionData>(),
					new List<TrainingDef.ActionData> {
						new TrainingDef.ActionData(new Vector2(-500f, 300f), 0f, 5, 0f, null, false, false),
						new TrainingDef.ActionData(new Vector2(-20f, 350f), 1.05f, 5, 10f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.SPIKE_A, 0.7f), new TrainingDef.SEData(SurfDef.SE.SPIKE_B, 0.8f), new TrainingDef.SEData(SurfDef.SE.SPIKE_C, 0.9f), new TrainingDef.SEData(SurfDef.SE.BLOCK_A, 0.9f), new TrainingDef.SEData(SurfDef.SE.BLOCK_A, 1.1f)}, false, false),
						new TrainingDef.ActionData(new Vector2(-218f, -61f), 0.1f, 5, 10f, null, false, false),
						new TrainingDef.ActionData(new Vector2(-660f, -717f), 0.2f, 5, 10f, null, true, false)
					},
					new List<TrainingDef.ActionData> {
						new TrainingDef.ActionData(new Vector2(-500f, 300f), 0f, 5, 0f, null, false, false),
						new TrainingDef.ActionData(new Vector2(-20f, 320f), 1.05f, 5, 10f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.SPIKE_A, 0.7f), new TrainingDef.SEData(SurfDef.SE.SPIKE_B, 0.8f), new TrainingDef.SEData(SurfDef.SE.SPIKE_C, 0.9f), new TrainingDef.SEData(SurfDef.SE.BLOCK_A, 0.9f), new TrainingDef.SEData(SurfDef.SE.BLOCK_A, 1.1f)}, false, false),
						new TrainingDef.ActionData(new Vector2(-300f, 380f), 0.12f, 5, 10f, null, false, false),
						new TrainingDef.ActionData(new Vector2(-660f, 320f), 0.2f, 5, 10f, null, false, false)
					}
				}
			},
			{
				TrainingDef.TrainingMenuType.GENERAL_TRAINING,
				new List<List<TrainingDef.ActionData>> {
					new List<TrainingDef.ActionData>(),
					new List<TrainingDef.ActionData> {
						new TrainingDef.ActionData(new Vector2(-230f, 410f), 1f, 3, 0f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.TOSS_B, 0.8f)}, false, true),
						new TrainingDef.ActionData(new Vector2(-140f, -40f), 0.3f, 5, 20f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.RECEIVE_A, 0.1f), new TrainingDef.SEData(SurfDef.SE.RECEIVE_B, 0.2f)}, false, false),
						new TrainingDef.ActionData(new Vector2(-70f, 220f), 0.4f, 5, 5f, null, false, false),
						new TrainingDef.ActionData(new Vector2(0f, 200f), 0.5f, 7, 5f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.TOSS_A, 0.2f), new TrainingDef.SEData(SurfDef.SE.TOSS_B, 0.3f)}, false, false),
						new TrainingDef.ActionData(new Vector2(70f, 350f), 0.4f, 7, 5f, null, false, false),
						new TrainingDef.ActionData(new Vector2(160f, 330f), 0.5f, 5, 5f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.SPIKE_A, 0.3f), new TrainingDef.SEData(SurfDef.SE.SPIKE_B, 0.4f), new TrainingDef.SEData(SurfDef.SE.SPIKE_C, 0.5f)}, false, false),
						new TrainingDef.ActionData(new Vector2(0f, 280f), 0.1f, 3, 20f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.RECEIVE_A, 0.1f), new TrainingDef.SEData(SurfDef.SE.RECEIVE_B, 0.2f)}, false, false),
						new TrainingDef.ActionData(new Vector2(-80f, 170f), 1f, 3, 5f, null, false, false),
						new TrainingDef.ActionData(new Vector2(-110f, 170f), 0.7f, 3, 4f, null, false, false)
					},
					new List<TrainingDef.ActionData> {
						new TrainingDef.ActionData(new Vector2(-230f, 410f), 1f, 3, 0f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.TOSS_B, 0.8f)}, false, true),
						new TrainingDef.ActionData(new Vector2(-140f, -40f), 0.3f, 5, 20f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.RECEIVE_A, 0.1f), new TrainingDef.SEData(SurfDef.SE.RECEIVE_B, 0.2f)}, false, false),
						new TrainingDef.ActionData(new Vector2(-70f, 220f), 0.4f, 5, 5f, null, false, false),
						new TrainingDef.ActionData(new Vector2(0f, 200f), 0.5f, 7, 5f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.TOSS_A, 0.2f), new TrainingDef.SEData(SurfDef.SE.TOSS_B, 0.3f)}, false, false),
						new TrainingDef.ActionData(new Vector2(70f, 350f), 0.4f, 7, 5f, null, false, false),
						new TrainingDef.ActionData(new Vector2(160f, 330f), 0.5f, 5, 5f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.SPIKE_A, 0.3f), new TrainingDef.SEData(SurfDef.SE.SPIKE_B, 0.4f), new TrainingDef.SEData(SurfDef.SE.SPIKE_C, 0.5f)}, false, false),
						new TrainingDef.ActionData(new Vector2(0f, 280f), 0.1f, 3, 20f, new TrainingDef.SEData[] { new TrainingDef.SEData(SurfDef.SE.RECEIVE_A, 0.1f), new TrainingDef.SEData(SurfDef.SE.RECEIVE_B, 0.2f)}, false, false),
						new TrainingDef.ActionData(new Vector2(-270f, 400f), 0.2f, 3, 5f, null, false, false),
						new TrainingDef.ActionData(new Vector2(-600f, 360f), 0.2f, 3, 5f, null, false, false)
					}
				}
			}
		};
}
