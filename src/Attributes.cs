using UnityEngine;

// Inspector markers. Their editor drawers are not part of the scripts.

public class ReadOnlyAttribute : PropertyAttribute
{
}

public class ReadOnlyInPlayModeAttribute : PropertyAttribute
{
}

// The field takes the component of that type on its own object.
public class GetComponentHereAttribute : PropertyAttribute
{
    public bool readOnly;
    public bool hide;

    public GetComponentHereAttribute(bool readOnly = false, bool hide = false)
    {
        this.readOnly = readOnly;
        this.hide = hide;
    }
}

public class DescriptionBoxAttribute : PropertyAttribute
{
    public string description;

    public DescriptionBoxAttribute(string description)
    {
        this.description = description;
    }
}

// Hides the field while the field named fieldName differs from value.
public class HideDifferentAttribute : PropertyAttribute
{
    public string fieldName;
    public object value;

    public HideDifferentAttribute(string fieldName, object value)
    {
        this.fieldName = fieldName;
        this.value = value;
    }
}

// Lists the states of the animator in the field named animatorField (or of the object's own).
public class AnimatorStatesDropdownAttribute : PropertyAttribute
{
    public string animatorField;

    public AnimatorStatesDropdownAttribute(string animatorField = null)
    {
        this.animatorField = animatorField;
    }
}

// Takes the clip length of the state named in the field stateField.
public class AnimatorGetStateLengthAttribute : PropertyAttribute
{
    public string stateField;

    public AnimatorGetStateLengthAttribute(string stateField)
    {
        this.stateField = stateField;
    }
}

// Lists the input axes; with restrictToList false other names may be typed too.
public class InputAxesListDropdownAttribute : PropertyAttribute
{
    public bool restrictToList;

    public InputAxesListDropdownAttribute(bool restrictToList = true)
    {
        this.restrictToList = restrictToList;
    }
}
