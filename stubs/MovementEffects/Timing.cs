// Stand-in for the MovementEffects coroutine package (its Timing class). The scripts only name the
// namespace in a `using` line; nothing calls a member of Timing, so the class is empty and exists
// only so that `using MovementEffects;` compiles.
namespace MovementEffects
{
    internal static class Timing
    {
    }
}
