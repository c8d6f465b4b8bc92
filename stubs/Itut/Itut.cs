// Stand-in for the ru.lorlania.itut namespace the game's files import; the game uses none of its types.
namespace ru.lorlania.itut
{
    public static class ItutNamespace { }
}
