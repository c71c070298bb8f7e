/*
 * Displays one story image. Create instantiates the prefab at an identity local transform and
 * passes the action data to UpdateData. UpdateData applies any supplied position, scale, rotation,
 * color and depth, then texture names and size, and plays any listed effects. Fields left null in
 * the data keep their current values.
 */
using UnityEngine;

public class StoryTexture : MonoBehaviour,StoryPlayer.IStoryObject
{
	public ABTexture	texture;

	public int?		height = default(int?);
	public int?		width	= default(int?);
	/// <summary>
	/// Size and scale from the last TextureData, which Awake reads.
	/// </summary>
	public Vector3? scl = default(Vector3?);

	public StoryTexture()
	{

	}

	public void UpdateData( StoryPlayer.ActionData.StoryObjectData input )
	{
		if( input == null ){ return; }

		if( input.pos != null ) {
			transform.localPosition			= (Vector3)input.pos;
		}
		if( input.scl != null ) {
			transform.localScale			= (Vector3)input.scl;
		}
		if( input.rotZ != null ) {
			// Only Z rotation is used, in degrees.
			transform.localRotation			= Quaternion.Euler( 0f, 0f, (float)input.rotZ );
		}
		if (input.color != null) {
			texture.color					= (Color)input.color;
		}
		if( input.depth != null ) {
			texture.depth					= (int)input.depth;
		}

		StoryPlayer.ActionData.TextureData data = input as StoryPlayer.ActionData.TextureData;
		if( data != null )
		{

			width = data.width;
			height = data.height;
			scl = data.scl;

			if( data.textureName != null ){ texture.textureName = data.textureName; }
			if( data.bundleName != null ){ texture.bundleName = data.bundleName; }

			// An explicit size wins; pixel-perfect sizing is used only when neither width nor
			// height is given.
			if( data.height != null ){ texture.height			= (int)data.height; }
			if( data.width != null ){ texture.width			= (int)data.width; }
			if( data.height == null && data.width == null )
			{
				texture.MakePixelPerfect();
				//アセットが小さい場合にスケールした時に崩れないように調整。
				if( input.scl != null ){ texture.snapAfterScale = (Vector3)data.scl; }
			}
		}


		if( input.effects != null ){
			// Effects run after the transform and texture are set.
			StoryPlayer.playEffects( texture, input.effects );
		}


	}

	void	Awake()
	{
		// Awake runs during Instantiate, before Create calls UpdateData, so it sees the field
		// values as they stand at that point.
		if(width == null && height == null) {
			texture.MakePixelPerfect();
			//アセットが小さい場合にスケールした時に崩れないように調整。
			if( scl != null ){ texture.snapAfterScale = (Vector3)scl; }
		}
	}

	public static StoryTexture Create( Transform parent, StoryPlayer.ActionData.StoryObjectData data )
	{
		StoryTexture ins = Instantiate( Resources.Load<StoryTexture>("Prefab/Story/Dynamic/StoryTexture") );
		ins.transform.parent	= parent;
		ins.transform.localScale = Vector3.one;
		ins.transform.localPosition = Vector3.zero;
		ins.transform.localScale = Vector3.one;
		ins.transform.localRotation = Quaternion.identity;

		if( data == null ) {
			// Destroy takes effect at the end of the frame, and the caller still receives the
			// reference.
			Destroy(ins.gameObject);
		}else {
			ins.UpdateData( data );
		}
		return ins;
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
