/*
 * Pulses a UI object's scale on a sine wave in FixedUpdate and pauses while a linked HoverImage
 * handles the pointer. isHover is 0 while pulsing, 1 after enter and 2 after exit; pulsing
 * resumes, and the HoverImage is set idle, once the scale is within 0.05 of the wave.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BreathImage : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public float breathOffset = 1.25f;
    public float breathRate = 3f;
    [SerializeField] private Vector3 _defaultScale;
    private Vector3 _targetScale;
    public HoverImage existHover;
    [SerializeField] private int isHover;
    private float timer;
    
    // Start is called before the first frame update
    void Start()
    {
        _defaultScale = transform.localScale;
        timer = 0;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (existHover != null)
        {
            isHover = 1;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (existHover != null)
        {
            isHover = 2;
        }
    }

    private void FixedUpdate()
    {
        timer += Time.fixedDeltaTime;
        // The factor runs from 1 to 2*breathOffset−1 (1 to 1.5 with the defaults), with a period
        // of 4/breathRate seconds.
        _targetScale =
            (Mathf.Sin(timer * Mathf.PI * .5f * breathRate) + 1) * (breathOffset - 1) * _defaultScale + _defaultScale;
        if (isHover == 2 && Vector3.Distance(transform.localScale,_targetScale) < 0.05f)
        {
            existHover.hoverState = 0;
            isHover = 0;
        }

        if (isHover == 0)
        {
            transform.localScale = _targetScale;
        }
    }
}
