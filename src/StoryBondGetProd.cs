/*
 * Prodデータ - 絆Ptゲット演出
 */
using UnityEngine;
using System;

public class StoryBondGetProd : StoryProd{

	public ABTexture charaA;
	public ABTexture charaB;
	
	/// <summary>
	/// Null input is ignored before the base update runs. Otherwise the base fields are applied
	/// first, and only ProdData input goes on to set the two character textures.
	/// </summary>
	public override void UpdateData(StoryPlayer.ActionData.StoryObjectData input)
	{
		
		if( input == null ){
			return;
		}
		
		base.UpdateData( input );
		
		
		StoryPlayer.ActionData.ProdData data = input as StoryPlayer.ActionData.ProdData;
		
		if( data != null ){

			// Each texture name switches its texture to the CHARA_BONDS bundle. A missing key
			// leaves that texture's bundle and name as they were.
			if (data.other.ContainsKey("chara_tex_name_a"))
			{
				charaA.bundleType = AssetBundleDef.BundleNameType.CHARA_BONDS;
				charaA.textureName = Convert.ToString(data.other["chara_tex_name_a"]);
			}
			if (data.other.ContainsKey("chara_tex_name_b"))
			{
				charaB.bundleType = AssetBundleDef.BundleNameType.CHARA_BONDS;
				charaB.textureName = Convert.ToString(data.other["chara_tex_name_b"]);
			}
		}
	}
}
