/*
 * Message that carries no data; MessageBroker routes it by its type alone.
 */
namespace HUD
{
    public class OutOfTimeMessage
    {
        public OutOfTimeMessage()
        {
        }
    }
}
