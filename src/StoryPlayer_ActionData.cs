/*
 * Holds the parsed form of one story step and its parts, built by LoadStoryData and read by
 * playAction. Null in a nullable field means leave that property unchanged, and each
 * StoryObjectData subclass picks the IStoryObject implementation that builds it through Create.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class StoryPlayer : TweenEffect {
	public class ActionData {
		public SerifData serif;
		public Dictionary<string, StoryObjectData> objects;
		public List<SoundData> sounds;
        public string bgmFileName;
		public float? autoNextTime;
		/// <summary>
		/// A frame count for delayNextFrame, used only when autoNextTime is null.
		/// </summary>
		public int? autoNextTimeFrame;
		public List<string> messages;

		public class SerifData {
			public string name;
			public string text;
			/// <summary>
			/// Passed to StoryTextBox.setText as characters per second.
			/// </summary>
			public float speed;
			public Color? color;
			public Vector3? pos;
			public Vector3? scl;
			public float? rotZ;

			public List<EffectData> effects;
		}

		public class SoundData {
			public AudioClip clip = null;

			public float delay;
			public float volume;
		}

		public class EffectData {
			public float delay;
			public bool reverseFlag;
			/// <summary>
			/// The tween whose playTarget coroutine runs on the target; other holds the raw effect
			/// dictionary for it.
			/// </summary>
			public TweenEffect effect;
			public Dictionary<string, object> other;
		}

		#region Objectデータ
		public abstract class StoryObjectData {
			/// <summary>
			/// StoryProd adds this to each depth target's current depth rather than assigning it.
			/// </summary>
			public int? depth;
			public Color? color;
			public Vector3? pos;
			public Vector3? scl;
			public float? rotZ;

			public List<EffectData> effects;

			/// <summary>
			/// Called once per object key, on its first appearance in an action.
			/// </summary>
			public abstract IStoryObject Create(Transform parent);
		}

		public class ProdData : StoryObjectData {
			public string prefabName;
			public string bundleName;
			public Dictionary<string, object> other;

			public override IStoryObject Create(Transform parent) {
				return StoryProd.Create(parent, this);
			}
		}

		public class TextureData : StoryObjectData {
			public string bundleName;
			public string textureName;

			public int? width;
			public int? height;

			public override IStoryObject Create(Transform parent) {
				return StoryTexture.Create(parent, this);
			}
		}

		public class Live2dData : StoryObjectData {
			public string live2dName;

			public int? animeIndex;
            public int? idleIndex;
			public bool? lipFlag;

			public List<SoundData> voices;

			public override IStoryObject Create(Transform parent) {
				return StoryLive2d.Create(parent, this);
			}
		}
		#endregion
	}

}
