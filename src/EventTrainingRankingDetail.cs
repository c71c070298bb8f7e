/*
 * Builds one row of an event training ranking list from a prefab and fills it from a dictionary of
 * ranking fields. createInstance parents the clone at zero offset and unit scale. Awake adds a
 * character icon under charaIconParent, so the icon exists before setJsonData sets its ids and the
 * row's labels.
 */
using UnityEngine;
using System.Collections;


public class EventTrainingRankingDetail : MonoBehaviour {

    public UILabel userNameLabel;
    public UILabel userRankingLabel;
    public UILabel maxExcitePointLabel;
    public UILabel userRankLabel;
    public UILabel totalParamLabel;
    public GameObject charaIconParent;
    public UIButtonLongTap longTapButton;

    public CharacterIcon charaIcon;

    public static EventTrainingRankingDetail createInstance(Transform parent) {

        string name = "Prefab/Training/Dynamic/EventTrainingRankingDetail";


        EventTrainingRankingDetail instance = Instantiate(Resources.Load<EventTrainingRankingDetail>(name));

        instance.transform.parent = parent;

        instance.transform.localPosition = Vector3.zero;

        instance.transform.localScale = Vector3.one;

        return instance;
    }

    void Awake() {

        charaIcon = CharacterIcon.createCharacterIcon(charaIconParent.transform);
    }

    public void setJsonData( System.Collections.IDictionary jsonData) {

        // The user id and leader character id are both set before updateView, so the icon redraws
        // with the new values.
        charaIcon.userId = System.Convert.ToInt32( jsonData["user_id"] );
        charaIcon.charaData.masterCharaId = System.Convert.ToInt32(jsonData["leader_character_id"]);
        charaIcon.updateView();

        userNameLabel.text = System.Convert.ToString( jsonData["user_name"] );
        userRankingLabel.text = System.Convert.ToString( jsonData["rank"] );
        maxExcitePointLabel.text = System.Convert.ToString( jsonData["power"] );
        userRankLabel.text = System.Convert.ToString( jsonData["lv"] );
        totalParamLabel.text = System.Convert.ToString(jsonData["total_param"]);
    }

    public void setLongTapEvent(Object _param) {

        // The delegate is bound by method name to the current scene manager. The object passed in
        // is stored as its first parameter, and that object is handed to the method on a long tap.
        longTapButton.onLongTap = new EventDelegate(AppMgr.getSceneBaseManager(), "eventlongTapRankingDeteil");

        EventDelegate.Parameter param = longTapButton.onLongTap.parameters[0];

        param.obj = _param;
    }
}
