/*
 * Builds the Globals singleton from the inspector-assigned game config when this object wakes.
 */
using UnityEngine;

namespace MaskRush
{
    internal class Initialization : MonoBehaviour
    {
        [SerializeField] private GameConfig gameConfig;
        
        private void Awake()
        {
            Globals.Initialize(gameConfig);
        }
    }
}
