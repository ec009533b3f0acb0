// Stand-in for UnityEngine's inspector and component attributes (they only mark code; SerializeField matters to Instantiate/JsonUtility).
using System;

namespace UnityEngine
{
  public abstract class PropertyAttribute : Attribute { }

  /// <summary>
  /// Unity limits HeaderAttribute to fields; this stub lets it mark any target, and Range, Tooltip
  /// and TextArea carry no AttributeUsage, unlike Unity's field-only ones.
  /// </summary>
  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class HeaderAttribute : PropertyAttribute
  {
    public readonly string header;
    public HeaderAttribute(string header) { this.header = header; }
  }

  public class RangeAttribute : PropertyAttribute
  {
    public readonly float min, max;
    public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
  }

  public class TooltipAttribute : PropertyAttribute
  {
    public readonly string tooltip;
    public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
  }

  public class TextAreaAttribute : PropertyAttribute
  {
    public readonly int minLines, maxLines;
    public TextAreaAttribute() : this(3, 3) { }
    public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; }
  }

  public sealed class HideInInspector : Attribute { }

  public sealed class SerializeField : Attribute { }

  public sealed class ExecuteInEditMode : Attribute { }

  public sealed class DisallowMultipleComponent : Attribute { }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
  public sealed class RequireComponent : Attribute
  {
    public Type m_Type0, m_Type1, m_Type2;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
  }
}
