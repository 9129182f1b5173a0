/*
 * Moves fingerUI to the mouse position on every frame the left button is pressed or held, so it
 * follows a click or drag.
 */
using UnityEngine;

namespace PelmeNix.DegagezLesMouchesDEMO
{
    public class MoucheMenu : MonoBehaviour
    {
        public GameObject fingerUI;

        private static readonly object syncobj = new object();
        // Update is called once per frame
        void Update()
        {
            lock (syncobj)
            {
                if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
                {
                    // Input.mousePosition is in screen pixels and is assigned as it is.
                    fingerUI.transform.position = Input.mousePosition;
                }
            }
        }
    }
}
