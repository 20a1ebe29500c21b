/*
 * Holds inspector references for a shop layout: frames, name labels, a player tab with its sprite
 * list, hidden arrays of sausage and skin frames, and the selected and unselected colors. Awake
 * only defers to BaseBehavior.
 */
using UnityEngine;
using SausuageRun.Utilities;
using UnityEngine.UI;
using SausageRun.Utilities;

public class ShopUI : BaseBehavior
{

    public RectTransform parent;
    public RectTransform frame;
    public RectTransform nameFrame;
    public Text nameLabel;
    public Text skinLabel;

    
    public RectTransform playerTab;
    public Image playerTabBG;
    public Image playerTabIcon;
    public Sprite[] playerSpriteList;
    public GameObject playerTabFrame;

    /// <summary>
    /// This array and skinList are hidden in the inspector, and nothing in this class fills them.
    /// </summary>
    [HideInInspector]
    public  SausageFrame[] playerList;
    public ScrollRect skinScrollView;
    public RectTransform skinContentPanel;
    [HideInInspector]
    public SkinFrame[] skinList;

    public Color selected;
    public Color unselected;

    protected override void Awake()
    {
        // Keeps BaseBehavior's own Awake setup; nothing else runs here.
        base.Awake();
    }
}
