/*
 * Event name strings passed to Master handlers and compared by value there.
 */
namespace Illusions
{
    static class PU_EventTypes
    {
        public static string ReachedPosition = "ReachedPosition";
    }

    static class GO_EventTypes
    {
        public static string Used = "used";
    }
}
