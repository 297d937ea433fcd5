/*
 * Arrow that points the player toward the nearest active quest target. Enable collects every
 * IArrowTarget under the given quest objects and picks the closest active one. If one is found, it
 * starts two coroutines: one turns the arrow toward the current target each frame, the other picks
 * the target again every 1.2 seconds. When no active target is left, the recheck loop stops the
 * pointing loop and ends itself. Disable stops both loops and hides the arrow, and disabling the
 * component also stops them.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class QuestArrow : MonoBehaviour
    {
        [SerializeField]
        private Transform arrowTransform;

        private List<IArrowTarget> targets;
        private Transform currentTarget;
        private Coroutine pointOnTargetCr;
        private Coroutine recalculateTargetCr;
        private bool hasTargets;

        internal void Enable(List<GameObject> quest)
        {
            // The target list is reused across quests, so targets from an earlier Enable are
            // cleared before new ones are collected.
            if (targets != null)
                targets.Clear();
            else
                targets = new List<IArrowTarget>();

            for (int i = 0; i < quest.Count; i++)
            {
                IArrowTarget[] arrows = quest[i].GetComponentsInChildren<IArrowTarget>();
                if (arrows != null && arrows.Length > 0)
                    targets.AddRange(arrows);
            }

            if (targets.Count > 0)
            {
                currentTarget = CalculateTarget();
                // Reset on each call; it stays false, and no coroutine starts, when every
                // collected target is inactive.
                hasTargets = false;
                if (currentTarget != null)
                {
                    hasTargets = true;
                    pointOnTargetCr = StartCoroutine(PointOnTarget());
                    recalculateTargetCr = StartCoroutine(RecalculateTarget());
                }
            }                
        }

        private IEnumerator RecalculateTarget()
        {
            var wfs = new WaitForSeconds(1.2f);
            // The wait comes first, so the first recheck happens 1.2 seconds after Enable.
            while (hasTargets)
            {
                yield return wfs;
                currentTarget = CalculateTarget();
                if (currentTarget == null)
                {
                    hasTargets = false;
                    if (pointOnTargetCr != null)
                        StopCoroutine(pointOnTargetCr);
                }
            }
        }

        private IEnumerator PointOnTarget()
        {
            while (true)
            {
                // Runs every frame, so the arrow follows both its own movement and the target's
                // movement.
                arrowTransform.LookAt(currentTarget);
                yield return null;
            }
        }

        /// <summary>
        /// Scans all targets in a single pass for the nearest one whose IsActive is true, and also
        /// sets whether the arrow is shown; it returns null when none is active.
        /// </summary>
        private Transform CalculateTarget()
        {
            float minDist = float.MaxValue;
            Vector3 pointA = arrowTransform.position;

            IArrowTarget closesTarget = null;
            Transform closestTransform = null;
            for (int i = 0; i < targets.Count; i++)
            {
                Vector3 pointB = targets[i].GetTransform().position;
                float dist = Vector3.Distance(pointA, pointB);
                if (targets[i].IsActive && dist < minDist)
                {
                    closesTarget = targets[i];
                    closestTransform = targets[i].GetTransform();
                    minDist = dist;
                }
            }

            // The arrow is shown only while the nearest target is farther than its DistDrawArrow.
            // Example with the default of 7: at distance 10 the arrow shows, and at 5 it hides.
            // With no active target, the arrow is hidden.
            if (closesTarget != null)
                arrowTransform.gameObject.SetActive(minDist > closesTarget.DistDrawArrow);
            else
                arrowTransform.gameObject.SetActive(false);             

            return closestTransform;
        }

        internal void Disable()
        {
            StopAllCoroutines();
            arrowTransform.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }
    }
}
