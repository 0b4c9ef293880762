/*
 * Adds a horizontal wrap to MoveRotation's per-frame update: with offsetScreen 10, a light at
 * local x -10.1 reappears at 10.
 */
using UnityEngine;

namespace Gameplay
{
    public class PortalLight : MoveRotation
    {
        public float offsetScreen;

        protected override void Update()
        {
            base.Update();
            if (trans.localPosition.x < -offsetScreen)
            {
                trans.localPosition = new Vector3(offsetScreen, trans.localPosition.y, trans.localPosition.z);
            }
        }
    }
}
