/*
 * A check-box style option button made from a prefab under a given parent. It keeps its on/off
 * state in isBtnActive, shows that state in the button's normal sprite, and tapBtn flips it.
 */
using UnityEngine;

public class GuildOptionBtn : MonoBehaviour {
	public ABSprite m_BtnSprite;
	public UIButton m_CheckBtn;
	public UILabel m_TitleLabel;

	public bool isBtnActive;

	public static GuildOptionBtn createInstance(Transform _parent) {
		string prefabPath = "Prefab/Guild/GuildOptionBtn";
		
		GuildOptionBtn option = Instantiate( Resources.Load< GuildOptionBtn >( prefabPath ) ) as GuildOptionBtn;
		option.transform.parent = _parent;
		option.transform.localPosition = Vector3.zero;
		option.transform.localScale = Vector3.one;
		return option;
	}

	public void setInfo( string _text, bool _btnActive, GuildDef.OptionBtnType _optionType, Color _color) {
		m_TitleLabel.text = _text;
		m_TitleLabel.color = _color;
		setBtnActive( _btnActive );
	}

	/// <summary>
	/// The sprite and isBtnActive are set together so that the shown check mark always matches the
	/// flag that callers read.
	/// </summary>
	public void setBtnActive( bool _isActive ) {
		if( _isActive ) {
			m_CheckBtn.normalSprite = "check_on";
		} else {
			m_CheckBtn.normalSprite = "check_off";
		}
		isBtnActive = _isActive;
	}

	public void tapBtn() {
		setBtnActive( !isBtnActive );
	}

	public void setTapEvent( EventDelegate.Callback _eventFunction ) {
		EventDelegate.Add( m_CheckBtn.onClick, _eventFunction );
	}
}
