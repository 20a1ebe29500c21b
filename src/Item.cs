/*
 * Controls a pickup item. It logs an impression the first time the item enters the camera's
 * horizontal view, despawns the item once it is far behind the player, and passes trigger contacts
 * on to the player. Enlarge and special-coin items take their scale from coin config and sway
 * around their position.
 */
using UnityEngine;
using DarkTonic.CoreGameKit;

using SausageRun;

using Assets.Project.Scripts.Data;
using Assets.Project.Scripts.Utils;

using SausageRun.Configuration;
using SausageRun.Data;
using SausageRun.Managers;

public class Item : BaseBehavior
{

    public ItemType type;

    static public ItemType[] modifierList = {ItemType.Bun, ItemType.Fridge, ItemType.Enlarge, ItemType.Shrink };

    public SpriteRenderer Sprite;

    public GameObject DoubleIndicator;

    bool impression = false;

    Coin _coin;

    /// <summary>
    /// Only Enlarge and CoinSpecial items have coin config. Other types get null, and nothing is
    /// cached for them.
    /// </summary>
    Coin coin
    {
        get
        {
            if (_coin == null)
            {
                if (type != ItemType.Enlarge && type != ItemType.CoinSpecial)
                {
                    return null;
                }

                _coin = ConfigManager.getCoin(type);
            }
            return _coin;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        Sprite = GetComponentInChildren<SpriteRenderer>(true);
    }

    void Update()
    {
        // Returns the item to the pool once it is more than 20 units behind the player.
        if (transform.position.x < Player.Instance.transform.position.x - 20f)
            PoolBoss.Despawn(transform);

        if (!impression)
        {
            Vector3 viewPoint = Camera.main.WorldToViewportPoint(transform.position);
            // Counts as seen when the viewport x is strictly between 0 and 1. The flag then blocks
            // repeat logs until the next enable.
            impression = (viewPoint.x > 0 && viewPoint.x < 1);

            if (impression)
                LogFlurry.pickup(PickupEventType.Impression, type);
        }
    }

    void OnEnable()
    {
        LeanTween.cancel(gameObject);
        impression = false;

        DoubleIndicator.SetActiveCustom(PiggyBankManager.Instance.PowerUpEnabled);

        if (coin != null)
            transform.localScale = Vector3.one * coin.size;

        if (type == ItemType.CoinSpecial || type == ItemType.Enlarge)
        {
            // The horizontal swing moves left by space, clamped to 2.5. For example, x 3 gives
            // space 1.1 and a swing to 1.9, while x 10 swings to 7.5. Items at x 1.9 or less get
            // no tweens at all.
            float space = transform.position.x - 1.9f;
            if (space > 0)
            {
                LeanTween.moveX(gameObject, transform.position.x - Mathf.Clamp(space, 0, 2.5f), 3f).setEaseInOutSine().setLoopPingPong(-1);
                LeanTween.moveY(gameObject, transform.position.y + 5f, 1.2f).setFrom(transform.position.y - 3f).setEaseInOutSine().setLoopPingPong(-1);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Player.Instance.proccessTrigger(collider);
    }

    // despawn
    public void kill()
    {
        // Tweens are cancelled before despawning so they stop moving this object.
        LeanTween.cancel(gameObject);
        PoolBoss.Despawn(transform);
    }
}
