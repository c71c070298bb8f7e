/*
 * Applies text, font size and spacing from production data to a label, after the base StoryProd
 * update.
 */
using UnityEngine;
using System;

public class StoryTextProd : StoryProd {

	public UILabel		label;

	public StoryTextProd()
	{
	}

	public override void UpdateData( StoryPlayer.ActionData.StoryObjectData input )
	{
		if( input == null ){ return; }

		base.UpdateData( input );
		StoryPlayer.ActionData.ProdData data = input as StoryPlayer.ActionData.ProdData;
		if( data != null )
		{
			// Only keys present in the other map change the label, so "size" alone keeps the
			// current text; input that is not ProdData gets only the base update.
			if( data.other.ContainsKey("text") ){
				label.text = Convert.ToString( data.other["text"] );
			}
			if( data.other.ContainsKey("size") ){
				label.fontSize = Convert.ToInt32( data.other["size"] );
			}
			if( data.other.ContainsKey("space_x") ){
				label.spacingX = Convert.ToInt32( data.other["space_x"] );
			}
			if( data.other.ContainsKey("space_y") ){
				label.spacingY = Convert.ToInt32( data.other["space_y"] );
			}
		}
	}
}
