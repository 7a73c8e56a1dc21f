/*
 * An internal static class with no members; it holds no state and runs no code.
 */
namespace WatcherQOL;

internal static class CWTHooks
{
}
