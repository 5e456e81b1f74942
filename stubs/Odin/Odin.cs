// Stand-in for Sirenix Odin Inspector / Odin Serializer (Sirenix.OdinInspector attributes and
// SerializedMonoBehaviour, Sirenix.Serialization.OdinSerialize), written from the scripts' uses, not from the
// library's sources. The attributes only drive Unity's inspector, so here they carry their arguments and do
// nothing else.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public enum InfoMessageType { None, Info, Warning, Error }

    public enum ButtonSizes { Small, Medium, Large, Gigantic }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public abstract class OdinAttribute : Attribute { }

    public sealed class RequiredAttribute : OdinAttribute { }
    public sealed class ShowInInspectorAttribute : OdinAttribute { }
    public sealed class ReadOnlyAttribute : OdinAttribute { }
    public sealed class AssetsOnlyAttribute : OdinAttribute { }
    public sealed class SceneObjectsOnlyAttribute : OdinAttribute { }
    public sealed class DisableInEditorModeAttribute : OdinAttribute { }
    public sealed class HideInEditorModeAttribute : OdinAttribute { }

    public sealed class FoldoutGroupAttribute : OdinAttribute
    {
        public readonly string GroupName;
        public FoldoutGroupAttribute(string groupName) { GroupName = groupName; }
    }

    public sealed class InfoBoxAttribute : OdinAttribute
    {
        public readonly string Message;
        public readonly InfoMessageType MessageType;
        public InfoBoxAttribute(string message, InfoMessageType messageType = InfoMessageType.Info)
        {
            Message = message; MessageType = messageType;
        }
    }

    public sealed class TypeInfoBoxAttribute : OdinAttribute
    {
        public readonly string Message;
        public TypeInfoBoxAttribute(string message) { Message = message; }
    }

    public sealed class ButtonAttribute : OdinAttribute
    {
        public readonly ButtonSizes Size;
        public ButtonAttribute(ButtonSizes size = ButtonSizes.Small) { Size = size; }
    }

    public sealed class SuffixLabelAttribute : OdinAttribute
    {
        public readonly string Label;
        public readonly bool Overlay;
        public SuffixLabelAttribute(string label, bool overlay) { Label = label; Overlay = overlay; }
    }

    public sealed class ProgressBarAttribute : OdinAttribute
    {
        public readonly double Min, Max;
        public readonly float R, G, B;
        public ProgressBarAttribute(double min, double max, float r, float g, float b)
        {
            Min = min; Max = max; R = r; G = g; B = b;
        }
    }

    /// <summary>A MonoBehaviour whose fields Odin serializes (dictionaries too); plain C# fields suffice here.</summary>
    public abstract class SerializedMonoBehaviour : MonoBehaviour { }
}

namespace Sirenix.Serialization
{
    /// <summary>
    /// Nothing in this stub reads this attribute, so a field marked with it gets only Unity's own
    /// serialization, unlike Odin, whose serializer stores such members on a
    /// SerializedMonoBehaviour even when Unity cannot.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : Attribute { }
}
