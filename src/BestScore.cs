/*
 * Draws a best-score marker in the world at x = bestScore × distancePerScore, shows it only once a
 * best score exists, and refreshes its label and position every frame while the player is alive.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestScore : BaseBehavior
{
    // Public variables.
    public GameObject parent;
    public Text scoreLabel;

    // Overrides.
    protected override void Awake()
    {
        base.Awake();
        // Example: with bestScore 10 and distancePerScore 5 the expected position is 50, so a
        // stored position of 95 differs by 45, which is over 40, and is reset to 50.
        if (Mathf.Abs(Singleton<Player>.Instance.bestScorePosition - Singleton<Player>.Instance.bestScore * ConfigManager.config.distancePerScore) > 40f)
        {
            Singleton<Player>.Instance.bestScorePosition = Singleton<Player>.Instance.bestScore * ConfigManager.config.distancePerScore;
        }
    }

    public void LateUpdate()
    {
        parent.SetActiveCustom(Singleton<Player>.Instance.bestScore > 0 && Singleton<Player>.Instance.bestScorePosition > 5f);
        if (Singleton<Player>.Instance.isAlive && parent.activeInHierarchy)
        {
            this.scoreLabel.text = string.Format(StringHelper.simple, Singleton<Player>.Instance.bestScore);
            transform.position = new Vector3(Singleton<Player>.Instance.bestScore * ConfigManager.config.distancePerScore, -2f, 0f);
        }
    }
}
