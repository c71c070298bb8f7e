/*
 * Tints a button and every child widget, inactive ones included, and can also set the button's
 * state colours so hovering or pressing cannot restore the old tint.
 */
using UnityEngine;

public static class UIButtonExtensions{
	/// <summary>
	/// ボタンと子オブジェクトのウィジェットの色をまとめて変える（押せない時のグレー表示など）
	/// changeがtrueの時はボタン自身の状態色（通常・ホバー・押下）も同じ色にして、
	/// ボタンの状態が変わっても色が戻らないようにする
	/// </summary>
	/// <param name="self">Self.</param>
	/// <param name="color">色</param>
	/// <param name="change">ボタンの状態色も変えるか</param>
	public static void setBtnColorInChild(this UIButton self, Color color, bool change = false){
		foreach (UIWidget widget in self.GetComponentsInChildren<UIWidget>(true)) {
			widget.color = color;
		}
		if (change) {
			self.defaultColor = color;
			self.hover = color;
			self.pressed = color;
		}
	}
}
