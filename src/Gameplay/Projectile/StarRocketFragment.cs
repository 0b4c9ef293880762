/*
 * Fragment projectile with no behaviour of its own beyond the base Projectile.
 */
using UnityEngine;

namespace Gameplay.Projectile
{
    public class StarRocketFragment : Projectile
    {
    }
}
