/*
 * Binds one float field of some object, found by reflection, to an input field and an optional
 * slider, so that editing either control writes the field and mirrors the value into the other
 * control. Init(FieldInfo, object) must be called before any edits. The kostul flag suppresses the
 * change event that each handler triggers on the other control.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSettingsValue : MonoBehaviour
{
    [SerializeField]
    private Text _info;
    [SerializeField]
    private InputField _currentField;
    [SerializeField]
    private Slider _slider;

    /// <summary>
    /// The object and reflected field that edits are written to; both stay null until the public
    /// Init runs, and SetValue skips the write while either is null.
    /// </summary>
    private object owner;
    private System.Reflection.FieldInfo field;

    void Awake()
    {
        _currentField.characterValidation = InputField.CharacterValidation.Decimal;
        _currentField.inputType = InputField.InputType.Standard;
    }

    /// <summary>
    /// Shows the label and starting value, then subscribes the text handler, so setting the initial
    /// text here does not call it.
    /// </summary>
    void Init(string info, float current)
    {
        _info.text = info;
        _currentField.text = current.ToString();

        _currentField.onValueChanged.AddListener(ChangeCurrentField);
    }

    public void Init(System.Reflection.FieldInfo field, object owner)
    {
        this.owner = owner;
        this.field = field;
        // The field must hold a float; unboxing any other type throws InvalidCastException.
        var value = (float)field.GetValue(owner);
        Init(field.Name, value);

        // The slider is set up and subscribed only when the field carries a RangeAttribute;
        // otherwise only the text input drives the value.
        var attrs = field.GetCustomAttributes(typeof(RangeAttribute), true);
        if (attrs.Length == 0)
            return;

        RangeAttribute range = attrs[0] as RangeAttribute;
        _slider.minValue = range.min;
        _slider.maxValue = range.max;
        _slider.value = value;
        _slider.onValueChanged.AddListener(ChangeCurrentField);

    }

    /// <summary>
    /// Typing "2.5" writes 2.5 through SetValue, which raises kostul, and then moves the slider;
    /// the slider's handler sees the flag and returns instead of rewriting the text.
    /// </summary>
    private void ChangeCurrentField(string text)
    {
        if (kostul)
        {
            kostul = false;
            return;
        }

        float value = 0;
        // Text that fails to parse, such as a lone "-", is ignored, and neither the field nor the
        // slider changes.
        if (float.TryParse(text, out value))
        {
            SetValue(value);
            _slider.value = value;
            kostul = false;
        }
    }

    /// <summary>
    /// When the slider moves, the value is written first, which raises kostul; updating the text
    /// then fires the string handler, which clears the flag and returns.
    /// </summary>
    private void ChangeCurrentField(float value)
    {
        if (kostul)
        {
            kostul = false;
            return;
        }

        SetValue(value);
        _currentField.text = value.ToString();
    }

    /// <summary>
    /// Set by SetValue and cleared by whichever change handler runs next, so each programmatic
    /// update of the other control is ignored exactly once.
    /// </summary>
    bool kostul = false;

    private void SetValue(float newValue)
    {
        kostul = true;
        if (field != null && owner != null)
            field.SetValue(owner, newValue);
    }
}
