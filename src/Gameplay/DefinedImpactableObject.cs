/*
 * Static registry that maps colliders to the impactable object owning them, shared across scenes
 * because it lives in a static field. Bodies register their soft body, and hit detectors look up
 * the collider they touched.
 */
using System.Collections.Generic;
using Gameplay.Combat;
using UnityEngine;

namespace Gameplay
{
    public class DefinedImpactableObject
    {
        private static Dictionary<Collider2D, IImpactableObject> impactableDictionary = new Dictionary<Collider2D, IImpactableObject>();


        public static void DefineImpactableObject(Collider2D softBody, IImpactableObject obj)
        {
            // First registration wins; a later call with the same collider is ignored. A null
            // collider makes ContainsKey throw.
            if (!impactableDictionary.ContainsKey(softBody))
            {
                impactableDictionary[softBody] = obj;
            }
        }

        public static IImpactableObject GetImpactableObject(Collider2D body)
        {
            if (impactableDictionary.ContainsKey(body))
            {
                return impactableDictionary[body];
            }

            // Null means the collider is not registered.
            return null;
        }

        public static void RemoveImpactableObject(Collider2D body)
        {
            if (impactableDictionary.ContainsKey(body))
            {
                impactableDictionary.Remove(body);
            }
        }
    }
}
