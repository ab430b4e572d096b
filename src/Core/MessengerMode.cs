/*
 * Messenger modes: listener not required, listener required, or always notify.
 */
namespace Core
{
    public enum MessengerMode
    {
        DONT_REQUIRE_LISTENER,
        REQUIRE_LISTENER,
        ALWAYS_NOTIFY
    }
}
