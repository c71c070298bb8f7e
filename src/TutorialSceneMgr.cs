/*
 * Scene manager for the tutorial scene, adding nothing to SceneMgr.
 */
using UnityEngine;

public class TutorialSceneMgr : SceneMgr
{

}
