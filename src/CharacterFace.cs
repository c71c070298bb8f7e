using UnityEngine;

/// <summary>
/// キャラクターの顔画像（プレハブに置かれる部品。ゲームのコードはフィールドとして持つだけ）
/// </summary>
public class CharacterFace : MonoBehaviour
{
}
