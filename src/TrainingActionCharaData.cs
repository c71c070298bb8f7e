/*
 * Static timing and placement tables for the chibi character actions shown in each training menu
 * type. The dictionary maps a TrainingDef.TrainingMenuType to three entry lists. Index 0 is empty
 * for all four types. Indices 1 and 2 hold TrainingMgr.CharaChibiInfo steps, each with an action,
 * a facing direction, a 2D position and a delay. Within every list the delays never decrease from
 * one step to the next, so each list reads as a timeline. The table is public, static and mutable,
 * so an edit made through it is seen by every later reader.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only a holder for the static table below; it has no instance members, so there is nothing to
/// construct.
/// </summary>
public class TrainingActionCharaData
{
		/// <summary>
		/// Looking up a menu type that is not one of the four keys throws KeyNotFoundException.
		/// Indexing 0 yields an empty list, so code that plays the steps must accept a zero-length
		/// sequence. Only GENERAL_TRAINING has different values at index 1 and index 2; for the
		/// other three keys both lists hold the same values.
		/// </summary>
		public static Dictionary<TrainingDef.TrainingMenuType, List<List<TrainingMgr.CharaChibiInfo>>> trainingActionDataList = new Dictionary<TrainingDef.TrainingMenuType, List<List<TrainingMgr.CharaChibiInfo>>> {
			{
				TrainingDef.TrainingMenuType.SERVE_RECEIVE,
				new List<List<TrainingMgr.CharaChibiInfo>> {
					new List<TrainingMgr.CharaChibiInfo>(),
					new List<TrainingMgr.CharaChibiInfo> {
						new TrainingMgr.CharaChibiInfo {
							// The serve starts at delay 0, facing FRONT at (-170, 400), and the
							// receive follows 1.38 later from the other side, facing BACK at (0,
							// -70). charaID is 0 in every entry of the table.
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.SERVE,
							direction = TrainingDef.CharacterDirection.FRONT,
							position = new Vector2(-170f, 400f),
							delay = 0f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.RECIEVE,
							direction = TrainingDef.CharacterDirection.BACK,
							position = new Vector2(0f, -70f),
							delay = 1.38f
						}
					},
					new List<TrainingMgr.CharaChibiInfo> {
						new TrainingMgr.CharaChibiInfo {
							// Same two steps and numbers as index 1.
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.SERVE,
							direction = TrainingDef.CharacterDirection.FRONT,
							position = new Vector2(-170f, 400f),
							delay = 0f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.RECIEVE,
							direction = TrainingDef.CharacterDirection.BACK,
							position = new Vector2(0f, -70f),
							delay = 1.38f
						}
					}
				}
			},
			{
				TrainingDef.TrainingMenuType.TOSS_SPIKE,
				new List<List<TrainingMgr.CharaChibiInfo>> {
					new List<TrainingMgr.CharaChibiInfo>(),
					new List<TrainingMgr.CharaChibiInfo> {
						new TrainingMgr.CharaChibiInfo {
							// The toss comes at 0.9 and the spike at 1.55, a gap of 0.65. Both sit
							// at height 280, with the spike 200 units to the right.
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.TOSS,
							direction = TrainingDef.CharacterDirection.FRONT,
							position = new Vector2(0f, 280f),
							delay = 0.9f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.SPIKE,
							direction = TrainingDef.CharacterDirection.FRONT,
							position = new Vector2(200f, 280f),
							delay = 1.55f
						}
					},
					new List<TrainingMgr.CharaChibiInfo> {
						new TrainingMgr.CharaChibiInfo {
							// Identical to index 1 for this menu type.
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.TOSS,
							direction = TrainingDef.CharacterDirection.FRONT,
							position = new Vector2(0f, 280f),
							delay = 0.9f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.SPIKE,
							direction = TrainingDef.CharacterDirection.FRONT,
							position = new Vector2(200f, 280f),
							delay = 1.55f
						}
					}
				}
			},
			{
				TrainingDef.TrainingMenuType.SPIKE_BLOCK,
				new List<List<TrainingMgr.CharaChibiInfo>> {
					new List<TrainingMgr.CharaChibiInfo>(),
					new List<TrainingMgr.CharaChibiInfo> {
						new TrainingMgr.CharaChibiInfo {
							// The block starts 0.08 after the spike (0.88 - 0.8) and sits 90 units
							// higher. It faces FRONT while the spiker faces BACK.
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.SPIKE,
							direction = TrainingDef.CharacterDirection.BACK,
							position = new Vector2(0f, 100f),
							delay = 0.8f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.BLOCK,
							direction = TrainingDef.CharacterDirection.FRONT,
							position = new Vector2(0f, 190f),
							delay = 0.88f
						}
					},
					new List<TrainingMgr.CharaChibiInfo> {
						new TrainingMgr.CharaChibiInfo {
							// Same values as index 1.
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.SPIKE,
							direction = TrainingDef.CharacterDirection.BACK,
							position = new Vector2(0f, 100f),
							delay = 0.8f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.BLOCK,
							direction = TrainingDef.CharacterDirection.FRONT,
							position = new Vector2(0f, 190f),
							delay = 0.88f
						}
					}
				}
			},
			{
				TrainingDef.TrainingMenuType.GENERAL_TRAINING,
				new List<List<TrainingMgr.CharaChibiInfo>> {
					new List<TrainingMgr.CharaChibiInfo>(),
					new List<TrainingMgr.CharaChibiInfo> {
						new TrainingMgr.CharaChibiInfo {
							// A six-step rally: serve, receive, toss, spike, block and receive at
							// delays 0, 1.3, 2.07, 2.95, 3.0 and 3.4. The spike and the block
							// share x = 150, and the block begins only 0.05 after the spike.
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.SERVE,
							direction = TrainingDef.CharacterDirection.FRONT,
							position = new Vector2(-180f, 400f),
							delay = 0f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.RECIEVE,
							direction = TrainingDef.CharacterDirection.BACK,
							position = new Vector2(-140f, -50f),
							delay = 1.3f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.TOSS,
							direction = TrainingDef.CharacterDirection.BACK,
							position = new Vector2(0f, 90f),
							delay = 2.07f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.SPIKE,
							direction = TrainingDef.CharacterDirection.BACK,
							position = new Vector2(150f, 150f),
							delay = 2.95f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.BLOCK,
							direction = TrainingDef.CharacterDirection.FRONT,
							position = new Vector2(150f, 220f),
							delay = 3f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.RECIEVE,
							direction = TrainingDef.CharacterDirection.FRONT,
							position = new Vector2(0f, 310f),
							delay = 3.4f
						}
					},
					new List<TrainingMgr.CharaChibiInfo> {
						new TrainingMgr.CharaChibiInfo {
							// Differs from index 1 in only two delays: the spike comes at 2.9
							// instead of 2.95, and the final receive at 3.2 instead of 3.4. As a
							// result, the block now follows the spike by 0.1.
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.SERVE,
							direction = TrainingDef.CharacterDirection.FRONT,
							position = new Vector2(-180f, 400f),
							delay = 0f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.RECIEVE,
							direction = TrainingDef.CharacterDirection.BACK,
							position = new Vector2(-140f, -50f),
							delay = 1.3f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.TOSS,
							direction = TrainingDef.CharacterDirection.BACK,
							position = new Vector2(0f, 90f),
							delay = 2.07f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.SPIKE,
							direction = TrainingDef.CharacterDirection.BACK,
							position = new Vector2(150f, 150f),
							delay = 2.9f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.BLOCK,
							direction = TrainingDef.CharacterDirection.FRONT,
							position = new Vector2(150f, 220f),
							delay = 3f
						},
						new TrainingMgr.CharaChibiInfo {
							charaID = 0,
							actionType = TrainingDef.TrainingCharaActionType.RECIEVE,
							direction = TrainingDef.CharacterDirection.FRONT,
							position = new Vector2(0f, 310f),
							delay = 3.2f
						}
					}
				}
			}
		};
}
