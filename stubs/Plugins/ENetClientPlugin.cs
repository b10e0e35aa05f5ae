// Stands in for the native ENet client plugin (ENetClientPlugin, global namespace): only so the game compiles; nothing
// in the game reaches it.
public class ENetClientPlugin
{
    public static int MaxUDPBufferSize()
    {
        return 1400;
    }
}
