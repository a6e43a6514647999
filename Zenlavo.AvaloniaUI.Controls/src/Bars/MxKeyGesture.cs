/*
 * Models a keyboard shortcut of one chord or a two-chord sequence, each chord held as an Avalonia
 * KeyGesture. Gestures compare equal by their two keys and two modifier sets. They can be parsed
 * from comma-separated text and written back the same way. They are matched against one key event
 * or a pair of events.
 */
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.Bars {
    public class MxKeyGesture : IEquatable<MxKeyGesture> {
        public MxKeyGesture(Key key, KeyModifiers modifiers = KeyModifiers.None, Key secondKey = Key.None, KeyModifiers secondModifiers = KeyModifiers.None) {
            KeyGesture = new KeyGesture(key, modifiers);
            // The second chord is stored only when a second key is given, so secondModifiers are
            // dropped if secondKey is None and SecondKeyModifiers then reports None.
            if(secondKey != Key.None) {
                KeyGesture2 = new KeyGesture(secondKey, secondModifiers);
            }
        }

        public bool Equals(MxKeyGesture? other) {
            if(other is null)
                return false;
            if(object.ReferenceEquals(this, other))
                return true;
            return Key == other.Key && KeyModifiers == other.KeyModifiers && SecondKey == other.SecondKey && SecondKeyModifiers == other.SecondKeyModifiers;
        }

        public override bool Equals(object? obj) {
            if(obj is null)
                return false;
            if(object.ReferenceEquals(this, obj))
                return true;
            if(obj is MxKeyGesture other)
                return Equals(other);
            return false;
        }

        public override int GetHashCode() {
            // Shifted values are OR-ed, so their bits can overlap and cause collisions, but
            // gestures that compare equal still hash equal.
            return (int)Key << 16 | (int)SecondKey << 8 | (int)KeyModifiers << 4 | (int)SecondKeyModifiers;
        }

        public static bool operator ==(MxKeyGesture? left, MxKeyGesture? right) {
            // object.Equals returns true when both sides are null and false when only one is, then
            // defers to the override Equals.
            return object.Equals(left, right);
        }

        public static bool operator !=(MxKeyGesture? left, MxKeyGesture? right) {
            return !object.Equals(left, right);
        }

        protected KeyGesture KeyGesture { get; private set; }
        protected KeyGesture? KeyGesture2 { get; private set; }

        public Key Key {
            get { return KeyGesture.Key;}
        }
        public KeyModifiers KeyModifiers {
            get { return KeyGesture.KeyModifiers; }
        }
        public Key SecondKey {
            get { return KeyGesture2 == null ? Key.None : KeyGesture2.Key; }
        }
        public KeyModifiers SecondKeyModifiers {
            get { return KeyGesture2 == null ? KeyModifiers.None : KeyGesture2.KeyModifiers; }
        }

        static readonly char[] separator = [','];

        public static MxKeyGesture? Parse(string gesture) {
            if(string.IsNullOrEmpty(gesture))
                return null;
            // Only exactly two items make a two-chord gesture; with three or more commas-separated
            // parts, only the first part is used and the result is a single chord.
            string[] items = gesture.Split(separator);
            try {
                KeyGesture g = KeyGesture.Parse(items[0]);
                if(items.Length == 2) {
                    KeyGesture g2 = KeyGesture.Parse(items[1]);
                    return new MxKeyGesture(g.Key, g.KeyModifiers, g2.Key, g2.KeyModifiers);
                } else {
                    return new MxKeyGesture(g.Key, g.KeyModifiers, Key.None, KeyModifiers.None);
                }
            } catch(Exception) {
                return null;
            }
        }

        public override string ToString() {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Writes "first,second", the same comma format that Parse splits on.
            builder.Append(KeyGesture);
            if(KeyGesture2 != null) {
                builder.Append(',');
                builder.Append(KeyGesture2);
            }
            return builder.ToString();
        }

        public bool Matches(KeyEventArgs keyEvent) {
            // A two-chord gesture never matches a single event here, even if its first chord does;
            // MatchesFirst detects the start of such a sequence.
            if(KeyGesture.Matches(keyEvent) && SecondKey == Key.None)
                return true;
            return false;
        }

        public bool MatchesFirst(KeyEventArgs keyEvent) {
            return KeyGesture.Matches(keyEvent);
        }

        public bool Matches(KeyEventArgs keyEvent, KeyEventArgs? keyEvent2) {
            // Single-chord gestures ignore keyEvent2 and use the one-event rule.
            if(!HasSecondKey)
                return Matches(keyEvent);
            return KeyGesture.Matches(keyEvent) && KeyGesture2 != null && KeyGesture2.Matches(keyEvent2);
        }

        public bool HasSecondKey { 
            get { return SecondKey != Key.None; }
        }
    }
}
