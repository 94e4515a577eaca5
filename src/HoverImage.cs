/*
 * Grows a UI object on pointer enter and shrinks it back on exit, stepping the scale in
 * FixedUpdate, and separately swaps a Text label between setTo and restoreTo. hoverState is 0 when
 * idle, 1 while growing, 2 while shrinking and 3 when held at full size. Other components may
 * reset it to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HoverImage : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool hover;
    public float hoverOffset = 1.25f;
    public float hoverRate = 3;
    private Vector3 _defaultScale;
    public int hoverState;
    public Text target;
    public string setTo;
    public string restoreTo;

    // Start is called before the first frame update
    void Start()
    {
        if (hover)
        {
            // Captured only when hover is true; otherwise the scale is never changed.
            _defaultScale = transform.localScale;
            hoverState = 0;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (hover) hoverState = 1;
        if (target == null)
            return;
        target.text = setTo;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (hover)
        {
            hoverState = 2;
        }

        if (target == null)
            return;
        target.text = restoreTo;
    }
    
    private void FixedUpdate()
    {
        if (hover)
        {
            if (hoverState == 1)
            {
                // All axes grow by hoverRate per second, but only x is tested; the default values
                // pass 1.25 times the start width in about 0.08 s.
                transform.localScale += Time.fixedDeltaTime * Vector3.one * hoverRate;
                if (transform.localScale.x > hoverOffset * _defaultScale.x)
                {
                    hoverState = 3;
                }
            }

            if (hoverState == 2)
            {
                transform.localScale -= Time.fixedDeltaTime * Vector3.one * hoverRate;
                if (transform.localScale.x < _defaultScale.x)
                {
                    transform.localScale = _defaultScale;
                    hoverState = 0;
                }
            }
        }
    }
}
