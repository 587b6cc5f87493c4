/*
 * Turns mouse drags into changes of a float value and keeps an optional InputField showing it.
 * Each drag step adds the drag delta along direction, times rate. Typing in the field parses the
 * text into the value. onChange fires on every step or parsed edit, and onEndChange fires when a
 * drag or field edit finishes.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// Drag ဖြင့် တန်ဖိုးပြောင်းရန် UI Script
/// </summary>
public class DragArrow : MonoBehaviour, IDragHandler, IEndDragHandler
{
    public Vector2 direction;
    public float rate = 1.0f;

    private bool clicked;
    private Vector2 mouseLastPos;
    private float m_value;
    public InputField tiedField;

    /// <summary>
    /// Setting value updates the field without raising its events, so SetValueFromString does not
    /// run again, and onChange is not raised.
    /// </summary>
    public float value
    {
        get
        {
            return m_value;
        }
        set
        {
            m_value = value;
            if (tiedField != null)
            {
                // Invariant culture always writes a dot as the decimal mark, matching the parse in
                // SetValueFromString.
                tiedField.SetTextWithoutNotify(m_value.ToString(CultureInfo.InvariantCulture));
            }
        }
    }

    public OnChangeEvent onChange;
    public OnEndChangeEvent onEndChange;

    public void OnDrag(PointerEventData eventData)
    {
        // direction is normalized in Start, so the dot product is the distance moved along it. A
        // direction of (1,0), a delta of (5,3) and a rate of 0.1 add 0.5.
        float distance = Vector2.Dot(direction, eventData.delta);

        m_value += distance * rate;
        onChange.Invoke(m_value);

        if (tiedField != null)
        {
            tiedField.SetTextWithoutNotify(m_value.ToString(CultureInfo.InvariantCulture));
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onEndChange.Invoke(m_value);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            clicked = true;
            mouseLastPos = eventData.pressPosition;
        }
    }

    private void Start()
    {
        direction.Normalize();
        if (tiedField != null)
        {
            tiedField.onValueChanged.AddListener(SetValueFromString);
            tiedField.onEndEdit.AddListener(EndEditField);
        }
    }
    /// <summary>
    /// Input Field မှ တန်ဖိုးယူရန်
    /// </summary>
    public void SetValueFromString(string valueString)
    {
        // Text that does not parse leaves the value unchanged and raises nothing, so partial input
        // such as "-" is ignored while typing.
        if (float.TryParse(valueString, NumberStyles.Float, CultureInfo.InvariantCulture, out float result))
        {
            m_value = result;
            onChange.Invoke(m_value);
        }
    }

    /// <summary>
    /// onEndChange fires even when the final text does not parse, carrying the last valid value.
    /// </summary>
    public void EndEditField(string valueString)
    {
        SetValueFromString(valueString);
        onEndChange.Invoke(m_value);
    }

    [System.Serializable]
    public class OnChangeEvent : UnityEvent<float>
    {
    }

    [System.Serializable]
    public class OnEndChangeEvent : UnityEvent<float>
    {
    }
}
