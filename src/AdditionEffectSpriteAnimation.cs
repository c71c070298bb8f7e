/// <summary>
/// This script makes it possible for a sprite to be animated using a sprite atlas.
/// </summary>

public class AdditionEffectSpriteAnimation : UISpriteAnimation
{
	/// <summary>
	/// Shared by all instances so every glow advances one frame together.
	/// </summary>
	private static float unScaledTime = 0.0f;
	public bool isReadyEffect = true;

	static int effectIndex = 0;
	
    protected override void Update ()
    {
		if (isReadyEffect)
		{
			// Only the first instance to update in a frame advances the shared index.
			if (unScaledTime != UnityEngine.Time.unscaledTime)
			{
				unScaledTime = UnityEngine.Time.unscaledTime;
				++effectIndex;
				if (effectIndex >= mSpriteNames.Count)
				{
					effectIndex = 0;
				}
			}
			// One is subtracted because base.Update presumably advances mIndex before drawing.
			mIndex = effectIndex-1;
		}

		base.Update();
	}
}
