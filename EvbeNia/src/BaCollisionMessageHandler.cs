using System;
using UnityEngine;

/// <summary>
/// Sits on an enemy's collider and passes the hits that BaCollider reports on to whoever
/// subscribed, normally the enemy that owns the collider.
/// </summary>
public class BaCollisionMessageHandler : MonoBehaviour
{
    /// <summary>
    /// Raised with the arrow's damage and data each time an arrow strikes this collider.
    /// </summary>
    public event Action<float, ArrowData> HitByArrow;

    public void SetHitByArrow(float damage, ArrowData arrowData)
    {
        // No subscriber, as on a dying enemy, means the hit is simply dropped.
        if (HitByArrow != null)
        {
            HitByArrow(damage, arrowData);
        }
    }
}
