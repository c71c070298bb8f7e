/*
 * An NGUI tweener that moves a position along a gradient, from 0 to 1 by default, and writes
 * Gradient.Evaluate's color to a UIWidget, a SpriteRenderer or a renderer material, whichever
 * Cache finds first.
 */
using UnityEngine;

/// <summary>
/// NGUI widget的颜色渐变
/// </summary>
[AddComponentMenu("NGUI/Tween/Tween Gradient")]
public class TweenGradient : UITweener
{
	private float from;
	public Gradient grad;
	private bool mCached;
	private UIWidget mWidget;
	private Material mMat;
	private SpriteRenderer mSr;
	private float to = 1f;

	public TweenGradient()
	{
	}

	[System.Obsolete("Use 'value' instead")]
	public float alpha
	{
		get
		{
			return this.value;
		}
		set
		{
			this.value = value;
		}
	}

	/// <summary>
	/// Runs once. It prefers its own UIWidget and SpriteRenderer; only when both are missing does
	/// it use the renderer's material, and with no material it uses a UIWidget found among its
	/// children.
	/// </summary>
	private void Cache()
	{
		this.mCached = true;
		this.mWidget = base.GetComponent<UIWidget>();
		this.mSr = base.GetComponent<SpriteRenderer>();
		if ((this.mWidget == null) && (this.mSr == null))
		{
			Renderer component = base.GetComponent<Renderer>();
			if (component != null)
			{
				// Renderer.material gives this renderer its own copy of the material, so other
				// objects sharing it are not recolored.
				this.mMat = component.material;
			}
			if (this.mMat == null)
			{
				this.mWidget = base.GetComponentInChildren<UIWidget>();
			}
		}
	}

	public float value
	{
		get
		{
			if (!this.mCached)
			{
				this.Cache();
			}
			if (this.mWidget != null)
			{
				// The getter reads back the current alpha of the widget or sprite, and 0 for a
				// material target.
				return this.mWidget.color.a;
			}
			if (this.mSr != null)
			{
				return this.mSr.color.a;
			}
			return 0f;
		}
		set
		{
			if (!this.mCached)
			{
				this.Cache();
			}
			if (this.mWidget != null)
			{
				Color color = this.mWidget.color;
				// The evaluated color replaces the whole color, alpha included.
				color = this.grad.Evaluate(value);
				this.mWidget.color = color;
			}
			else if (this.mSr != null)
			{
				Color color2 = this.mSr.color;
				color2 = this.grad.Evaluate(value);
				this.mSr.color = color2;
			}
			else if (this.mMat != null)
			{
				Color color3 = this.mMat.color;
				color3 = this.grad.Evaluate(value);
				this.mMat.color = color3;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// factor runs from 0 to 1; with from 0 and to 1, factor 0.25 samples the gradient at 0.25.
		this.value = Mathf.Lerp(this.from, this.to, factor);
	}

	public override void SetStartToCurrentValue()
	{
		this.from = this.value;
	}

	public override void SetEndToCurrentValue()
	{
		this.to = this.value;
	}
}
