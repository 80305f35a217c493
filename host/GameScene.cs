using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What SceneBuilder.Build made: the scene's main objects, for the commands and the tests.
/// </summary>
public class GameScene
{
    public Camera camera;
    public GameObject canvas;
    public Inits inits;
    public UIMgr uiMgr;
    public GameManager gameManager;
    public ResMgr resMgr;
    public UIFlyBox flyBox;
    /// <summary>
    /// The screen prefabs UIMgr registers, by field name (m_prefabTopPanel...).
    /// </summary>
    public Dictionary<string, GameObject> screenPrefabs = new Dictionary<string, GameObject>();
}
