/*
 * Carries HandController's current throw charge; 0 means charging ended.
 */
namespace Player
{
    public class ThrowingMessage
    {
        public float Value { get; }

        public ThrowingMessage(float value)
        {
            Value = value;
        }
    }
}
