/*
 * Assigns the inspector's per-layer cull distances, indexed by layer, to this object's camera at
 * Start.
 */
using UnityEngine;

namespace VallaTra.Utils {
    public class CameraCullDistances : MonoBehaviour {
        [SerializeField] private float[] distances;

        private void Start() {
            Camera cam = GetComponent<Camera>();
            cam.layerCullDistances = distances;
        }
    }
}
