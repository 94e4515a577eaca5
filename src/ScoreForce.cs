/*
 * Shows on this object's Text component a score that grows with fixed-step time since the object
 * was last enabled.
 */
namespace MaskRush
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ScoreForce : MonoBehaviour
    {
        private Text score;

        private float timer;
        private float bonus;

        void Start()
        {
            score = GetComponent<Text>();
        }

        private void OnEnable()
        {
            bonus = 0;
            timer = 0;
        }

        void Update()
        {
        }

        void FixedUpdate()
        {
            timer += Time.fixedDeltaTime;
            // For example, after 0.5 seconds of fixed steps the text reads 999.5.
            score.text = $"{timer * 1999}";
        }
    }
}
