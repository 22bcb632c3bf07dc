/*
 * An object in the cave that shifts by the cave motion the player reports on each move and is
 * collected once within hit distance: it calls the player's Discover and destroys itself. It
 * subscribes in Start only if the player already exists, and unsubscribes when destroyed.
 */
using UnityEngine;

public class DiscoveryController : MonoBehaviour
{
    [Header("Params")]
    [SerializeField] private float m_SpelunkerHitDistance;
    [Range(1, 1000)]
    [SerializeField] private int m_BaseDiscoveryPoints;
    [Range(0, 1)]
    [SerializeField] private float m_ChanceToSpawn;

    public int BaseDiscoveryPoints => m_BaseDiscoveryPoints;
    public float ChanceToSpawn => m_ChanceToSpawn;
    /// <summary>
    /// Half the hit distance, used as the spawn height above the floor.
    /// </summary>
    public float FloorDistance => 0.5f * m_SpelunkerHitDistance;

    private void Player_OnMove(float traveledDistance, float traveledHeight, Vector3 caveMotion)
    {
        transform.Translate(caveMotion);

        if (Vector3.Distance(transform.position, PlayerController.Instance.transform.position) <= m_SpelunkerHitDistance)
        {
            PlayerController.Instance.Discover(this);
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        if (PlayerController.Instance != null)
        {
            PlayerController.Instance.OnMove += Player_OnMove;
        }
    }

    private void OnDestroy()
    {
        if (PlayerController.Instance != null)
        {
            PlayerController.Instance.OnMove -= Player_OnMove;
        }
    }
}
