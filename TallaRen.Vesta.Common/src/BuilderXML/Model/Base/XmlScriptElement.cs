/*
 * Models script steps and renders each one as a tag string, either as a condition through
 * GetCondition or as an action through GetAction. The base class returns empty strings for both.
 * Each subclass writes Type as the tag name and adds its own attributes, and its conditions carry
 * ElseSkip as else_skip.
 */
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.BuilderXML.Model.ScriptElements;

namespace TallaRen.Vesta.Common.BuilderXML.Model.Base
{
    public class XmlScriptElement
    {
        public string Type { get; set; }
        public string State { get; set; }
        /// <summary>
        /// ElseSkip is written as a number in else_skip; XmlSkipScriptElement uses it as its skip
        /// count instead.
        /// </summary>
        public byte ElseSkip { get; set; }

        /// <summary>
        /// The empty default lets a step without an action, like XmlSkipScriptElement, contribute
        /// nothing.
        /// </summary>
        public virtual string GetAction()
        {
            return string.Empty;
        }
        public virtual string GetCondition()
        {
            return string.Empty;
        }
    }
}

namespace TallaRen.Vesta.Common.BuilderXML.Model.ScriptElements
{
    public sealed class XmlDeviceScriptElement : XmlScriptElement
    {
        public string Device { get; set; }

        public override string GetAction()
        {
            return $"<{Type} device=\"{Device}\"/>";
        }

        public override string GetCondition()
        {
            // The state attribute appears only for a non-empty State. For example, Type "fire",
            // Device "5", an empty State and ElseSkip 2 give <fire device="5" else_skip="2"/>.
            return $"<{Type} device=\"{Device}\"{(!string.IsNullOrEmpty(State) ? " state=\"" + State + "\"" : string.Empty)} else_skip=\"{ElseSkip}\"/>";
        }
    }

    public sealed class XmlPanelScriptElement : XmlScriptElement
    {
        public string Panel { get; set; }

        /// <summary>
        /// Without a State, the panel attribute is dropped along with state and only else_skip
        /// remains.
        /// </summary>
        public override string GetCondition()
        {
            // Учитываем зачем-то пустое и непустое состояние панели
            return string.IsNullOrEmpty(State)
                ? $"<{Type} else_skip=\"{ElseSkip}\"/>"
                : $"<{Type} panel=\"{Panel}\" state=\"{State}\" else_skip=\"{ElseSkip}\"/>";
        }

        public override string GetAction()
        {
            // The action ignores Panel and State and writes only the bare tag.
            return $"<{Type} />";
        }
    }

    public sealed class XmlSkipScriptElement : XmlScriptElement
    {
        public override string GetCondition()
        {
            // Type is ignored here: the tag is always skip, with ElseSkip as its count.
            return $"<skip count=\"{ElseSkip}\"/>";
        }
    }

    public sealed class XmlTacticScriptElement : XmlScriptElement
    {
        public int FlagNum { get; set; }

        public override string GetCondition()
        {
            return $"<{Type} flagNum=\"{FlagNum}\" else_skip=\"{ElseSkip}\"/>";
        }

        public override string GetAction()
        {
            return $"<{Type} flagNum=\"{FlagNum}\"/>";
        }
    }

    public sealed class XmlTimerScriptElement : XmlScriptElement
    {
        public int Timer { get; set; }
        public int Interval { get; set; }

        /// <summary>
        /// The condition names only the timer, and the interval appears only in the action. For
        /// example, Timer 3 with Interval 10 gives timer="3" interval="10".
        /// </summary>
        public override string GetCondition()
        {
            return $"<{Type} timer=\"{Timer}\" else_skip=\"{ElseSkip}\"/>";
        }

        public override string GetAction()
        {
            return $"<{Type} timer=\"{Timer}\" interval=\"{Interval}\"/>";
        }
    }

    public sealed class XmlZoneScriptElement : XmlScriptElement
    {
        public string Zone { get; set; }

        public override string GetAction()
        {
            return $"<{Type} zone=\"{Zone}\"/>";
        }

        public override string GetCondition()
        {
            return $"<{Type} zone=\"{Zone}\"{(!string.IsNullOrEmpty(State) ? " state=\"" + State + "\"" : string.Empty)} else_skip=\"{ElseSkip}\"/>";
        }
    }
}
